/// <summary>
/// Event generic for the distance missions.
/// </summary>
public class MissionDistanceEvent : GameEvent
{
    // Event ids
    public const string REACHED_DISTANCE = "reacheddistance";
    public const string SPRINTING_DISTANCE = "sprintingdistance";
    public const string NO_ACCIDENTS_DISTANCE = "noaccidentsdistance";
    /// <summary>
    /// MissionVehicleDistanceEvent always passes this id to the base constructor, and its own
    /// EVENT_ID holds the same string.
    /// </summary>
    public const string VEHICLE_DISTANCE = "vehicledistance";
    public const string WARP_DISTANCE = "warpdistance";
    public const string GRIND_DISTANCE = "grinddistance";
    public const string REAPER_CLOSE_DISTANCE = "reaperclosedistance";

    /// <summary>
    /// Distance to complete the mission.
    /// </summary>
    public int total;

    /// <summary>
    /// Distance that the player has partial completed the mission.
    /// </summary>
    public int partial;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="name">Name of the mission.</param>
    /// <param name="total">Distance to complete the mission.</param>
    /// <param name="partial">Distance that the player has partial completed the mission.</param>
    public MissionDistanceEvent(string name, int total, int partial)
        : base(name)
    {
        // Both values are stored as given, with no check that partial stays within total. The
        // factory overwrites them on its shared instance for every dispatch, so listeners should
        // read them during the dispatch.
        this.total = total;
        this.partial = partial;
    }
}
