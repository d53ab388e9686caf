using UnityEngine;

/// <summary>
/// <para>EvnDoubleJump: returns true if the jump key is pressed and the vertical speed is high enough.</para>
/// </summary>
public class EvnDoubleJump : IEvent {

	public EvnDoubleJump() : base(EventCode.EVN_DJUMP) {}

	public override bool Check() {
		return	avatar.avatarInput.JumpDown &&
				physics.velocity.y >= attributes.MinDoubleJumpSpeed &&
				(avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowJumping || !avatar.ActiveVehicle.HasFuel);
	}
}
