/*
 * Carries the avatar along the track path as a bolt for a timed warp, bypassing the character
 * controller. Entry copies duration and target speed from the flags, hides avatar and vehicle, and
 * disables the controller. Exit restores them, clears warp state and grants respawn
 * invulnerability. Each update eases speed, steps along track chunks, and after time runs out
 * keeps going until the avatar passes a safe point. Then it sets forward velocity and raises
 * exitWarp.
 */
using UnityEngine;

public class ActWarp : IAction
{
	public const float		SMOOTH_TIME			= 0.5f;
	private float			warpSpeedT			= 0f;
	private float			warpSpeedTarget		= 0f;
	private float			warpSpeed			= 0f;
	private float			warpTangentDistance	= 0f;
	/// <summary>
	/// Path distance at the start of the chunk after the latest one reached while time remained. It
	/// is reset to 0 on entry.
	/// </summary>
	private float			warpNextSafePointDistanceAbsolute	= 0f;
	private SoundChannel	soundChannelWarpLoop;
	
    public ActWarp(Avatar avatar) : base(avatar, ActionCode.WARP)
    {
    }

    public override bool CanGetIn()
    {
        return true;
    }
	
    public override void GetIn(params object[] list)
    {
		flags.warpTime					= flags.warpHitDuration;
		flags.exitWarp					= false;
		warpSpeedTarget					= flags.warpHitSpeed;
		warpSpeed						= physics.velocity.magnitude;
		warpSpeedT						= 0f;
		warpNextSafePointDistanceAbsolute = 0f;
		warpTangentDistance				= physics.lastChunkBelowHitInfo.pathTangetDistance;
		if (flags.warpHitConsumeEarlyStart)
		{
			avatar.inventory.ConsumeEarlyStart();
		}

		avatar.ReplaceAvatarWithBolt();
		avatar.HideVehicle();
		avatar.physics.DisableCharController();

		CharHelper.GetAvatar().adrenaline.SetMaxAdrenaline();
		flags.WarpHitHandled();
		MonoBehaviorSingleton<ReaperManager>.Instance.Reset();

		flags.warpDistance				= 0f;
		flags.warpDistancePartial		= 0f;

		if (avatar.IsPlayer)
		{
			MissionEventFactory.DispatchMissionEvent("warpused", 1);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_WARP_START);
			soundChannelWarpLoop = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_WARP_LOOP);
		}
    }

    public override void GetOut()
    {
		if (avatar.IsPlayer)
		{
			((PlayerAvatar)avatar).DispatchWarpDistanceEvent();
			
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_WARP_END);
			if (soundChannelWarpLoop != null)
			{
				soundChannelWarpLoop.FadeOut(0.5f);
				soundChannelWarpLoop = null;	
			}
		}

		avatar.RemoveBolt();
		avatar.ShowVehicle();
		avatar.physics.EnableCharController();
		flags.warpTime		= 0f;
		flags.exitWarp		= false;

		// Cleared only after the player's warp distance event has been dispatched above.
		flags.warpDistance				= 0f;
		flags.warpDistancePartial		= 0f;
		flags.SetDamageInvulnerabilityTime(attributes.RespawnInvulnerabilityTime);
    }

    public override void Update(float dt)
    {
		bool	exitWarpFromTime	= false;
		bool	exitWarpFromDistance	= false;

		// Phases by remaining time: above SMOOTH_TIME, speed eases toward the warp target; in the
		// last 0.5 s it eases toward max speed. At or below zero, the safe point is checked.
		// Example: a 3 s warp eases toward the target for 2.5 s.
		flags.warpTime				-= Time.deltaTime;
		if (flags.warpTime > SMOOTH_TIME)
		{
			warpSpeed		= MathUtils.SmoothDamp(warpSpeed, warpSpeedTarget, ref warpSpeedT, SMOOTH_TIME);
		}
		else if (flags.warpTime > 0 && flags.warpTime <= SMOOTH_TIME)
		{
			warpSpeed		= MathUtils.SmoothDamp(warpSpeed, physics.GetMaxSpeed(), ref warpSpeedT, SMOOTH_TIME);
		}
		else if (flags.warpTime <= 0)
		{
			// Past the safe point, the warp ends this frame. Otherwise the avatar keeps moving,
			// but the safe point is no longer advanced.
			if (physics.lastChunkBelowHitInfo.pathDistanceAbsolute > warpNextSafePointDistanceAbsolute)
			{
				exitWarpFromDistance	= true;
				flags.warpTime			= 0f;
				warpSpeedT				= 0f;
			}
			else
			{
				exitWarpFromTime	= true;
			}
		}
		else
		{
			warpSpeedT	= 0f;
			warpSpeed	= warpSpeedTarget;
		}

		if (!exitWarpFromDistance)
		{
			Vector3		nextPosition		= Vector3.zero;
			Quaternion	nextRotation		= Quaternion.identity;
			// Distance to cover this frame; e.g. speed 60 at 0.02 s is 1.2 units.
			float		aheadDistance		= warpSpeed * Time.deltaTime;
			float		aheadTravelled		= 0f;
			TrackChunkHitInfo	hitInfoAhead	= physics.lastChunkBelowHitInfo;
			Vector3			currentPosition	= avatar.trans.position;
			// Walks ahead chunk by chunk, each time asking for the remaining distance and summing
			// straight-line steps between snapped positions. It stops once the frame's distance is
			// covered, the path ends, or at most 21 steps have run.
			int				searchCount			= 20;
			
			do
			{
				hitInfoAhead			= MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkAheadInfo(hitInfoAhead.chunk, hitInfoAhead.waypoint.trackDistanceAbsolute, aheadDistance - aheadTravelled);
				if (hitInfoAhead.chunk != null)
				{
					GetAvatarPosition(ref hitInfoAhead, out nextPosition, out nextRotation);
					aheadTravelled	+= (nextPosition - currentPosition).magnitude;
					currentPosition	= nextPosition;
				}
			}
			while ((hitInfoAhead.chunk != null) && (aheadTravelled < aheadDistance) && (searchCount-- > 0));

			// no chunk found!
			if (hitInfoAhead.chunk == null)
			{
				exitWarpFromDistance	= true;
				flags.warpTime			= 0f;
				warpSpeedT				= 0f;
				return;
			}
			if (!exitWarpFromTime)
			{
				TrackChunk newChunk	= MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetNextChunk(hitInfoAhead.chunk);
				if (newChunk != null)
				{
					TrackChunkHitInfo	startHitInfo;
					MonoBehaviorSingleton<TrackManager>.Instance.GetStartPosition(newChunk, out startHitInfo);
					warpNextSafePointDistanceAbsolute	= startHitInfo.pathDistanceAbsolute;
				}
			}
			
			// Counts only the straight jump from the old position to the final one.
			avatar.IncreaseTravelledDistance((nextPosition - avatar.trans.position).magnitude);
			
			avatar.trans.position 						= nextPosition;
			avatar.trans.rotation						= nextRotation;
			avatar.physics.lastChunkBelowHitInfo		= hitInfoAhead;
		}
		else
		{
			// The avatar leaves at max speed along its current facing.
			physics.velocity							= avatar.trans.forward * avatar.attributes.MaxSpeed;
			flags.exitWarp								= true;
		}
    }

	private void GetAvatarPosition(ref TrackChunkHitInfo hitInfoAhead, out Vector3 newPosition, out Quaternion newRotation)
	{
		// Keeps the lateral offset at least 1 unit inside each edge. E.g. half width 5 clamps 7 to
		// 4, and the clamped value persists for later steps.
		warpTangentDistance						= Mathf.Clamp(warpTangentDistance, 
														-hitInfoAhead.waypoint.halfWidth + 1f, 
														hitInfoAhead.waypoint.halfWidth - 1f);
		newPosition								= hitInfoAhead.waypoint.GetTrackPosition(warpTangentDistance) + 
												  hitInfoAhead.waypoint.GetTrackNormal(warpTangentDistance) * 1f;
		newRotation								= hitInfoAhead.waypoint.GetTrackRotation(warpTangentDistance);
	
		RaycastHit raycastHitInfo;
		// Casts a 2-unit sphere down 200 units from 100 above with a fixed mask. A hit on any
		// layer except 11 places the avatar 1 unit above the hit, facing along the flattened
		// forward projected onto the surface.
		if (Physics.SphereCast(new Ray(newPosition + Vector3.up * 100f, -Vector3.up), 2f, 
							   out raycastHitInfo, 200f, 
							   10240))
		{
			if (raycastHitInfo.collider.gameObject.layer != 11)
			{
				newPosition					= raycastHitInfo.point + Vector3.up * 1f;
				Vector3		forward			= hitInfoAhead.hitForward; forward.y = 0f; forward.Normalize();
				hitInfoAhead.hitForward		= MathUtils.PointPlaneProjection(forward, raycastHitInfo.normal, Vector3.zero).normalized;
				newRotation					= Quaternion.LookRotation(hitInfoAhead.hitForward, Vector3.up);
			}
		}
	}
}
