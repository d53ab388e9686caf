using UnityEngine;

/// <summary>
/// <para>EvnJump: returns true if the avatar is in jumping key.</para>
/// </summary>
public class EvnJump : IEvent {

	public EvnJump() : base(EventCode.EVN_JUMP) {}

	public override bool Check() {
		return	avatar.avatarInput.JumpDown &&
				flags.lastOnFloorTime > (Time.time - attributes.JumpOnFloorTimeTolerance) &&
				(avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowJumping || !avatar.ActiveVehicle.HasFuel);
	}
}
