/// <summary>
/// Event generic for the missions
/// </summary>
public class MissionTimeEvent : GameEvent
{
    // Event ids
    public const string ALIVE_TIME = "survivetime";
    /// <summary>
    /// Listeners match the string value. ALIVE_TIME carries survivetime, so comparing against the
    /// constant rather than the word keeps them in step.
    /// </summary>
    public const string ADRENALINE_TIME = "adrenalinetime";
    public const string AIR_TIME = "airtime";

    /// <summary>
    /// Total time that the player needs to complete the mission.
    /// </summary>
    public int total;

    /// <summary>
    /// Time that the player has partial completed the mission.
    /// </summary>
    public int partial;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="name">Name of the mission.</param>
    /// <param name="total">Total time that the player needs to complete the mission.</param>
    /// <param name="partial">Partial time that the player was completed the mission.</param>
    public MissionTimeEvent(string name, int total, int partial)
        : base(name)
    {
        // Both values are stored as given, with no check that partial stays within total. The
        // factory's shared instance has them overwritten on every dispatch.
        this.total = total;
        this.partial = partial;
    }
}
