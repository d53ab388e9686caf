using UnityEngine;

/// <summary>
/// <para>EvnBrake: returns true if input states player is braking.</para>
/// </summary>
public class EvnBrake : IEvent {

	public EvnBrake() : base(EventCode.EVN_BRAKE) {}

	public override bool Check() {
		return	avatar.avatarInput.Brake &&
				(!avatar.avatarInput.BrakeSlalom || physics.velocity.magnitude < avatar.attributes.MinSpeed) &&
				(avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowBraking || !avatar.ActiveVehicle.HasFuel);
	}
}
