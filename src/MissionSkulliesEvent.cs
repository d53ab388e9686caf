/// <summary>
/// Event generic for the missions
/// </summary>
public class MissionSkulliesEvent : GameEvent
{
    // Event ids
    public const string SKULLIES_COLLECTED = "skulliescollected";
    /// <summary>
    /// Both ids share this type. The factory sets one of them as Name together with the amount and
    /// location.
    /// </summary>
    public const string SKULLIES_COLLECTED_COMBO = "skulliescollectedcombo";

    /// <summary>
    /// Amount of Skullies picked up.
    /// </summary>
    public int amount;

    /// <summary>
    /// Where the Skullies are located.
    /// </summary>
    public PickupLocationType skulliesLocation;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="name">Name of the mission.</param>
    /// <param name="amount">Number of skullies collected.</param>
    public MissionSkulliesEvent(string name, int amount, PickupLocationType skulliesLocation)
        : base(name)
    {
        // Stored as given. The factory rewrites amount, skulliesLocation and Name on its shared
        // instance for every dispatch, so listeners read them only during a dispatch.
        this.amount = amount;
        this.skulliesLocation = skulliesLocation;
    }
}
