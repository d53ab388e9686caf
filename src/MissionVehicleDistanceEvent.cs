/// <summary>
/// Event generic for the missions.
/// </summary>
public class MissionVehicleDistanceEvent : MissionDistanceEvent
{
    /// <summary>
    /// EventId.
    /// </summary>
    public const string EVENT_ID = "vehicledistance";

    /// <summary>
    /// Vehicle type.
    /// </summary>
    public VehicleType vehicleType;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="total">Distance to complete the mission.</param>
    /// <param name="partial">Distance that the player has partial completed the mission.</param>
    /// <param name="vehicleType">Vehicle used.</param>
    public MissionVehicleDistanceEvent(int total, int partial, VehicleType vehicleType)
        : base(MissionDistanceEvent.VEHICLE_DISTANCE, total, partial)
    {
        // Name is always VEHICLE_DISTANCE through the base call, which equals EVENT_ID. The
        // factory never renames this instance and changes only total, partial and vehicleType.
        this.vehicleType = vehicleType;
    }
}
