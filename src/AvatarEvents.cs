/*
 * Each subclass of IEvent below is one avatar condition: Check tests the avatar's input, flags,
 * physics, attributes and active vehicle, and the EventCode passed to the base constructor
 * identifies it. IEvent stores the state machine and the avatar components reached through it in
 * SetStateMachineRef. That call has to happen before any Check, since every Check reads those
 * fields. Many checks share a vehicle clause that passes when there is no vehicle, when the
 * vehicle permits the action, or when the vehicle has run out of fuel.
 */
using UnityEngine;

#region AvatarEvents

public class EvnSideImpact : IEvent
{
	public EvnSideImpact() : base(EventCode.EVN_SIDE_IMPACT) {}
    public override bool Check ()
    {
		// The absolute value lets an impact from either side count: a side speed of -0.6 passes
		// and 0.4 does not. The invulnerability timer must also have run down to zero or below.
		return Mathf.Abs(flags.sideImpactSpeed) > 0.5f && flags.sideImpactInvulnerabilityTime <= 0;
    }
}
public class EvnSlalom : IEvent
{
	public EvnSlalom() : base(EventCode.EVN_SLALOM) {}
    public override bool Check ()
    {
		// Both brake inputs must be held and speed must be at or above MinSpeed; the last clause
		// is the shared vehicle clause, with allowBraking as the permission.
		return avatar.avatarInput.Brake && avatar.avatarInput.BrakeSlalom && physics.velocity.magnitude >= attributes.MinSpeed
			&& (avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowBraking || !avatar.ActiveVehicle.HasFuel);
    }
}
public class EvnSlalomFromBrake : IEvent {
    const float BRAKE_TO_SLALOM_TIME_TOLERANCE = 0.25f;
    public EvnSlalomFromBrake() : base(EventCode.EVN_SLALOM_FROM_BRAKE) {}
    public override bool Check() {
        // This is the same test as EvnSlalom, but it only applies within the first 0.25 s of the
        // current state machine action: at 0.2 s it can fire, at 0.3 s it cannot.
        return avatar.avatarStateMachine.GetCurrentActionTime() < BRAKE_TO_SLALOM_TIME_TOLERANCE
            && avatar.avatarInput.Brake
            && avatar.avatarInput.BrakeSlalom
            && physics.velocity.magnitude >= attributes.MinSpeed
            && (avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowBraking || !avatar.ActiveVehicle.HasFuel)
            ;
    }
}
public class EvnSnowballDestroyed : IEvent
{
	public EvnSnowballDestroyed() : base(EventCode.EVN_SNOWBALL_DESTROYED) {}
    public override bool Check ()
    {
		// Short-circuiting means ActiveVehicle is only read once the type is Snowball. Zero or
		// negative damage resistance counts as destroyed.
		return avatar.ActiveVehicleType != VehicleType.Snowball
			|| !avatar.ActiveVehicle.HasFuel
			|| !(avatar.ActiveVehicle.damageResistance > 0);
    }
}
public class EvnSnowballHit : IEvent
{
	public EvnSnowballHit() : base(EventCode.EVN_SNOWBALL_HIT) {}
    public override bool Check ()
    {
		return flags.vehicleHit && flags.vehicleHitVehicleType == VehicleType.Snowball;
    }
}
public class EvnSnowmobileBrake : IEvent
{
	public EvnSnowmobileBrake() : base(EventCode.EVN_SNOWMOBILE_BRAKE) {}
    public override bool Check ()
    {
		return avatar.avatarInput.Brake;
    }
}
public class EvnSnowmobileDestroyed : IEvent
{
	public EvnSnowmobileDestroyed() : base(EventCode.EVN_SNOWMOBILE_DESTROYED) {}
    public override bool Check ()
    {
		// The later clauses read ActiveVehicle only when the type is Snowmobile. A swipe
		// dismounts, except in Mob mode when the current mob requires a snowmobile.
		return avatar.ActiveVehicleType != VehicleType.Snowmobile
			|| avatar.ActiveVehicle.damageResistance <= 0
			|| avatar.ActiveVehicle.fuel <= 0
			|| (avatar.avatarInput.Swipe && !(GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle == FredMobVehicleType.SNOWMOBILE));
    }
}
public class EvnSnowmobileDoubleJump : IEvent
{
	public EvnSnowmobileDoubleJump() : base(EventCode.EVN_SNOWMOBILE_DJUMP) {}
    public override bool Check ()
    {
		return avatar.avatarInput.JumpDown
			&& (avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowJumping || !avatar.ActiveVehicle.HasFuel);
    }
}
public class EvnSnowmobileHit : IEvent
{
	public EvnSnowmobileHit() : base(EventCode.EVN_SNOWMOBILE_HIT) {}
    public override bool Check ()
    {
		return flags.vehicleHit && flags.vehicleHitVehicleType == VehicleType.Snowmobile;
    }
}
public class EvnSprint : IEvent
{
	public EvnSprint() : base(EventCode.EVN_SPRINT) {}
    public override bool Check ()
    {
		// The avatar must be on the floor with jump held. The held press must be either the one
		// recorded as starting the last jump or a press made before the avatar last touched the
		// floor.
		return physics.IsOnFloor()
				&& avatar.avatarInput.Jump
				&& (flags.lastJumpStartButtonPressedTime == avatar.avatarInput.LastJumpPressedTime ||
					avatar.avatarInput.LastJumpPressedTime < flags.lastOnFloorTime);
    }
}
public class EvnStomp : IEvent
{
	public EvnStomp() : base(EventCode.EVN_STOMP) {}
    public override bool Check ()
    {
		// Brake triggers a stomp only if the avatar reports CanStomp and the shared vehicle clause
		// passes with allowStomping.
		return avatar.avatarInput.Brake
			&& avatar.CanStomp
			&& (avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowStomping || !avatar.ActiveVehicle.HasFuel);
    }
}
public class EvnStopBrake : IEvent
{
	public EvnStopBrake() : base(EventCode.EVN_STOP_BRAKE) {}
    public override bool Check ()
    {
		return !avatar.avatarInput.Brake;
    }
}
public class EvnStopSprint : IEvent
{
	public EvnStopSprint() : base(EventCode.EVN_STOP_SPRINT) {}
    public override bool Check ()
    {
		return !avatar.avatarInput.Jump;
    }
}
public class EvnStopUsingBird : IEvent
{
	public EvnStopUsingBird() : base(EventCode.EVN_STOP_USING_BIRD) {}
    public override bool Check ()
    {
		// The cast to VehicleBird is reached only when the type is Bird, because the first clause
		// short-circuits otherwise. A swipe ends bird use except when a Mob mission requires a
		// bird.
		return avatar.ActiveVehicleType != VehicleType.Bird
			|| !avatar.ActiveVehicle.HasFuel
			|| ((VehicleBird)avatar.ActiveVehicle).ShouldUnequipBird()
			|| (avatar.avatarInput.Swipe && !(GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle == FredMobVehicleType.BIRD));
    }
}
public class EvnStopUsingJetpack : IEvent
{
	public EvnStopUsingJetpack() : base(EventCode.EVN_STOP_USING_JETPACK) {}
    public override bool Check ()
    {
		// Releasing jump ends jetpack use unless the vehicle locks its vertical position.
		return avatar.ActiveVehicleType != VehicleType.Jetpack
			|| !avatar.ActiveVehicle.HasFuel
			|| (!avatar.avatarInput.Jump && !avatar.ActiveVehicle.IsLockedPositionY);
    }
}
public class EvnTouchAcid : IEvent
{
	public EvnTouchAcid() : base(EventCode.EVN_TOUCH_ACID) {}
    public override bool Check ()
    {
		return flags.touchedByAcid;
    }
}
public class EvnTouchLava : IEvent
{
	public EvnTouchLava() : base(EventCode.EVN_TOUCH_LAVA) {}
    public override bool Check ()
    {
		return flags.touchedByLava;
    }
}
public class EvnTouchRail : IEvent
{
	public EvnTouchRail() : base(EventCode.EVN_TOUCH_RAIL) {}
    public override bool Check ()
    {
		return flags.railHit;
    }
}
public class EvnUnequipJetpack : IEvent
{
	public EvnUnequipJetpack() : base(EventCode.EVN_UNEQUIP_JETPACK) {}
    public override bool Check ()
    {
		// Fires only while a jetpack is equipped and a swipe occurs outside a Mob mission that
		// requires the jetpack.
		return avatar.ActiveVehicleType == VehicleType.Jetpack
			&& (avatar.avatarInput.Swipe && !(GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle == FredMobVehicleType.JETPACK));
    }
}
public class EvnUseJetpack : IEvent
{
	const float HOLDING_JUMP_ACTIVATES_JETPACK_TIME = 0.4f;
	public EvnUseJetpack() : base(EventCode.EVN_USE_JETPACK) {}
    public override bool Check ()
    {
		// && binds tighter than ||, so a locked Y position alone is enough. Otherwise jump must be
		// held, and one of these must hold: jump was held past 0.4 s since the last press (pressed
		// at 10.0 and still held at 10.5 passes), the avatar is ON_AIR, or it has been
		// DOUBLE_JUMPING for over 0.4 s.
		return avatar.ActiveVehicleType == VehicleType.Jetpack
			&& avatar.ActiveVehicle.HasFuel
			&& (avatar.ActiveVehicle.IsLockedPositionY || avatar.avatarInput.Jump
				&& (Time.time > avatar.avatarInput.LastJumpPressedTime + HOLDING_JUMP_ACTIVATES_JETPACK_TIME
					|| sm.GetCurrentState() == ActionCode.ON_AIR
					|| sm.GetCurrentState() == ActionCode.DOUBLE_JUMPING && sm.GetCurrentActionTime() > HOLDING_JUMP_ACTIVATES_JETPACK_TIME));
    }
}
public class EvnVehicleEquipped : IEvent
{
	VehicleType vehicleType;
	/// <summary>
	/// Built with a vehicle type rather than a fixed code and registered under EVN_ALWAYS; Check
	/// succeeds while that vehicle type is active.
	/// </summary>
	public EvnVehicleEquipped(VehicleType vehicleType) : base(EventCode.EVN_ALWAYS) {
		this.vehicleType = vehicleType;
	}
    public override bool Check ()
    {
		return avatar.ActiveVehicleType == vehicleType;
    }
}
public class EvnWarpEnd : IEvent
{
	public EvnWarpEnd() : base(EventCode.EVN_WARP_END) {}
    public override bool Check ()
    {
    	return flags.exitWarp;
    }
}
public class EvnWarpHit : IEvent
{
	public EvnWarpHit() : base(EventCode.EVN_WARP_HIT) {}
    public override bool Check ()
    {
    	return flags.warpHit;
    }
}
public class EvnWaterSkip : IEvent
{
	public EvnWaterSkip() : base(EventCode.EVN_WATER_SKIP) {}
    public override bool Check ()
    {
    	return IsCloseToWaterSkippingDistance();
    }
	
	
	bool IsCloseToWaterSkippingDistance()
	{
		TrackChunkHitInfo lastChunkBelow = physics.lastChunkBelowHitInfo;
		
		// Needs all of these: a chunk below whose mesh type is Water, a vertical path-plane offset
		// strictly between -0.5 and 0.2 (0.1 passes, 0.3 fails), a lateral offset inside the
		// waypoint half width, and the shared vehicle clause with allowJumping.
		return lastChunkBelow.chunk != null
			&& lastChunkBelow.chunk.trackMeshGenerator.type == TrackMeshGeneratorType.Water
			&& (lastChunkBelow.pathPlaneDistance < 0.2f && lastChunkBelow.pathPlaneDistance > -0.5f)
			&& Mathf.Abs(lastChunkBelow.pathTangetDistance) < lastChunkBelow.waypoint.halfWidth
			&& ((avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowJumping || !avatar.ActiveVehicle.HasFuel));
	}
}

#endregion//AvatarEvents

#region Base

/// <summary>
/// Base for every event: code identifies the event, and the protected references are shortcuts
/// filled from the state machine.
/// </summary>
public abstract class IEvent
{
	protected EventCode code;
	protected AvatarStateMachine sm;
	protected Avatar avatar;
	protected AvatarFlags flags;
	protected AvatarAttributes attributes;
	protected AvatarPhysics physics;
	protected AvatarInventory inventory;
	public abstract bool Check ();
	public IEvent (EventCode code) {
		this.code = code;
	}
	
	/// <summary>
	/// Every reference after sm is taken from sm.avatar, so sm must already have its avatar set.
	/// </summary>
	public void SetStateMachineRef(AvatarStateMachine sm)
	{
		this.sm = sm;
		this.avatar = sm.avatar;
		this.flags = avatar.flags;
		this.attributes = avatar.attributes;
		this.physics = avatar.physics;
		this.inventory = avatar.inventory;
	}
	public EventCode GetCode()
	{
		return this.code;
	}
}

#endregion//Base
