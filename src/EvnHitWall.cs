using UnityEngine;

/// <summary>
/// <para>EvnHitWall: returns true if the avatar just hit a wall.</para>
/// </summary>
public class EvnHitWall : IEvent {

	public const float	IGNORE_HIT_WALL_RESISTANCE_AFTER_TIME = 2f;

	public EvnHitWall() : base(EventCode.EVN_HIT_WALL) {}

	public override bool Check() {
		if (physics.simulateHitWall) {
			return true;
		}
		// The player hits a wall forward (For example in jump pads)
		else if (	physics.lastMoveCollisionFlags != 0 &&
					physics.GetSpeedForward() < physics.GetMinSpeed() * 0.8f) {
			bool resistsHitWall = avatar.ResistsHitWall();
			if (avatar.ActiveVehicle != null && GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.VehicleIndestructible) {
				resistsHitWall = true;
			}
			if (((flags.hitRecoveryTime <= 0 && (!resistsHitWall || flags.timeBelowMinSpeed > IGNORE_HIT_WALL_RESISTANCE_AFTER_TIME)) ||
					!physics.IsSomethingBelow()) && physics.IsColliderInFrontBig()) {
				return true;
			}
		}
		return false;
	}
}
