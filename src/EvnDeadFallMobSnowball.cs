using UnityEngine;

/// <summary>
/// <para>EvnDeadFallMobSnowball: returns true if the avatar is no longer on the path and the floor is too deep, and we are on the snowball mob.</para>
/// </summary>
public class EvnDeadFallMobSnowball : EvnDeadFall {

	public EvnDeadFallMobSnowball() : base(EventCode.EVN_DEAD_FALL_MOB_SNOWBALL) {}

	public override bool Check() {
		return base.Check() && GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle == FredMobVehicleType.SNOWBALL;
	}
}
