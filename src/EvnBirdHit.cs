using UnityEngine;

/// <summary>
/// <para>EvnBirdHit: returns true when a bird collides with an obstacle.</para>
/// </summary>
public class EvnBirdHit : IEvent {

	public EvnBirdHit() : base(EventCode.EVN_BIRD_HIT) {}

	public override bool Check() {
		return flags.vehicleHit && flags.vehicleHitVehicleType == VehicleType.Bird && (flags.vehicleHitVehicle == null || flags.vehicleHitVehicle.CanBeEquipped);
	}
}
