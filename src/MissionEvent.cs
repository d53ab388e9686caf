/// <summary>
/// Event generic for the missions
/// </summary>
public class MissionEvent : GameEvent
{
    // Event ids
    public const string TRAP_TRIGGERED = "traptriggered";
    /// <summary>
    /// These ids become the event Name. The factory renames one shared instance to whichever id is
    /// passed, so a listener tells the events apart by comparing Name with these constants.
    /// </summary>
    public const string REACHED_ADRENALINE_MULTIPLIER = "reachedadrenalinemultiplier";
    public const string WARP_USED = "warpused";
    public const string SHIELD_USED = "shieldused";
    public const string SAFETY_SPRING_USED = "safetyspringused";
    public const string RESURRECT_USED = "resurrectused";
    public const string GOT_LUCKY_BREAK = "gotluckybreak";
    public const string REAPER_SPAWN = "reaperspawn";
    public const string ACTION_JUMP = "actionjump";
    public const string ACTION_DOUBLEJUMP = "actiondoublejump";
    public const string ACTION_SLALOM = "actionslalom";
    public const string ACTION_STOMP = "actionstomp";

    /// <summary>
    /// Amount of the event.
    /// </summary>
    public int amount;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="amount">Amount of the event.</param>
    public MissionEvent(string name, int amount)
        : base(name)
    {
        // amount is stored as given, with no range check. Its meaning depends on the id, such as a
        // count of uses or actions.
        this.amount = amount;
    }
}
