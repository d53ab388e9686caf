using UnityEngine;

/// <summary>
/// <para>EvnJetpackHit: returns true when a jetpack collides with an obstacle.</para>
/// </summary>
public class EvnJetpackHit : IEvent {

	public EvnJetpackHit() : base(EventCode.EVN_JETPACK_HIT) {}

	public override bool Check() {
		return flags.vehicleHit && flags.vehicleHitVehicleType == VehicleType.Jetpack;
	}
}
