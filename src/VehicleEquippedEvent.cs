/*
 * Reports a newly equipped vehicle type together with the one equipped before it, under the fixed
 * id VehicleEquippedEvent. The factory reuses one instance. It reads vehicleType straight from the
 * new vehicle and writes VehicleType.None as the previous type when there was no previous vehicle.
 */
using System;

/// <summary>
/// Event launched when a new vehicle is equipped.
/// </summary>
public class VehicleEquippedEvent : GameEvent
{
    /// <summary>
    /// Event ID for this event.
    /// </summary>
    public const string EVENT_ID = "VehicleEquippedEvent";

    /// <summary>
    /// Type of the vehicle currently equipped.
    /// </summary>
    public VehicleType vehicleType;

    /// <summary>
    /// Type of the previous equipped vehicle.
    /// </summary>
    public VehicleType vehicleTypePrevious;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="vehicleType">Type of the vehicle currently equipped.</param>
    /// <param name="vehicleTypePrevious">Type of the previous equipped vehicle.</param>
    public VehicleEquippedEvent(VehicleType vehicleType, VehicleType vehicleTypePrevious)
        : base(EVENT_ID)
    {
        this.vehicleType = vehicleType;
        this.vehicleTypePrevious = vehicleTypePrevious;
    }
}
