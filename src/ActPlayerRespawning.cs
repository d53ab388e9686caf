/*
 * Carries the player from the death spot back onto the track and uses up a life or a resurrect.
 * GetIn picks a target chunk, position and mode: EXIT_PORTAL inside a portal, SPLINE in the icy
 * caves location, otherwise LINEAL. Update runs a state machine: LINEAL rises vertically to target
 * height, PARABOLIC arcs horizontally to the target, SPLINE slides along the track surface, FALL
 * drops straight onto the target, and END resets the avatar there. GetOut grants invulnerability
 * and resets the reaper.
 */
using UnityEngine;

public class ActPlayerRespawning : IAction
{
	private const float MIN_SKIP_TIME = 0.5f;

	private const float MAX_RESPAWN_TIME = 5f;

	private const float TANGENT_MAX_DELTA = 1f;

	private const float SPEED = 100f;

	private const float GRAVITY = -80f;

	/// <summary>
	/// time restarts when PARABOLIC begins; totalTime runs for the whole state and drives skip and
	/// timeout.
	/// </summary>
	private float time;

	private float totalTime;

	private TrackChunk targetChunk;

	private float targetTangentDistance;

	private float splineSpeed;

	private Vector3 targetPosition;

	private Quaternion targetRotation;

	private float startSpeedY;

	private float offsetY;

	private Vector3 startPosition;

	private Quaternion startRotation;

	private float splineTargetTime;

	private float parabolicTargetTime;

	private ActRespawningState state;

	private PlayerAvatar player;

	private float maxHeight;

	public ActRespawningState RespawnState
	{
		get
		{
			return state;
		}
	}

	public ActPlayerRespawning(Avatar avatar)
		: base(avatar, ActionCode.RESPAWNING)
	{
		player = (PlayerAvatar)avatar;
	}

	public override bool CanGetIn()
	{
		return true;
	}

	public override void GetIn(params object[] list)
	{
		totalTime = 0f;
		time = 0f;
		player.ragdoll.DisableRagdoll();
		physics.DisableCharController();
		if (!MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal)
		{
			startPosition = avatar.trans.position;
			startRotation = avatar.trans.rotation;
			// Falls back to the path's first chunk when the last chunk stood on is no longer
			// alive.
			if (MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.IsChunkAlive(flags.lastOnFloorChunk))
			{
				targetChunk = flags.lastOnFloorChunk;
			}
			else
			{
				targetChunk = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetFirstChunk();
			}
			MonoBehaviorSingleton<TrackManager>.Instance.GetStartPosition(targetChunk, out targetPosition, out targetRotation);
			TrackChunkHitInfo infoAtStart;
			MonoBehaviorSingleton<TrackManager>.Instance.GetStartPosition(targetChunk, out infoAtStart);
			targetTangentDistance = infoAtStart.pathTangetDistance;
			Debug.DrawLine(targetPosition, targetPosition + Vector3.up, Color.blue, 10f);
			avatar.HideAvatar();
			if (MonoBehaviorSingleton<TrackManager>.Instance.MainTrackGenerator is DefaultTrackGenerator && (MonoBehaviorSingleton<TrackManager>.Instance.MainTrackGenerator as DefaultTrackGenerator).ActiveLocation == LocationType.IcyCaves)
			{
				state = ActRespawningState.SPLINE;
				// SPLINE speed covers the path distance to the target in 1.5 seconds; for example
				// 30 units of path distance gives 20 units per second.
				float distancia = infoAtStart.pathDistanceAbsolute - player.physics.lastChunkBelowHitInfo.pathDistanceAbsolute;
				splineSpeed = distancia / 1.5f;
			}
			else
			{
				state = ActRespawningState.LINEAL;
			}
		}
		else
		{
			MonoBehaviorSingleton<TrackManager>.Instance.ExitPortal();
			MonoBehaviorSingleton<FlashFX>.Instance.StartOverlay(Color.white, 0.5f);
			MonoBehaviorSingleton<LightingManager>.Instance.TintSkyboxTowards(Color.gray, 2f);
			state = ActRespawningState.EXIT_PORTAL;
		}
		// A resurrect uses up a resurrect item instead of a life.
		if (flags.resurrected)
		{
			avatar.inventory.ConsumeResurrect();
			flags.numberOfUsedResurrects++;
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_RESURRECT_USE);
		}
		else
		{
			inventory.ConsumeLife();
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_RESPAWN);
		}
	}

	public override void GetOut()
	{
		if (flags.resurrected)
		{
			player.Resurrected();
			flags.SetDamageInvulnerabilityTime(attributes.ResurrectInvulnerabilityTime);
		}
		else
		{
			flags.SetDamageInvulnerabilityTime(attributes.RespawnInvulnerabilityTime);
		}
		// No respawn event is dispatched while still inside a portal.
		if (!MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal)
		{
			player.DispatchPlayerRespawn();
		}
		flags.resurrected = false;
		MonoBehaviorSingleton<ReaperManager>.Instance.Reset();
	}

	public override void Update(float dt)
	{
		time += dt;
		totalTime += dt;
		Vector3 position = avatar.trans.position;
		// Skip (after 0.5 seconds) or the 5-second timeout sends the moving phases straight to
		// END; the portal phases are not cut short.
		if ((AvatarInput.IsSkipPressed() && totalTime >= 0.5f) || totalTime > 5f)
		{
			if (state == ActRespawningState.LINEAL || state == ActRespawningState.PARABOLIC || state == ActRespawningState.SPLINE)
			{
				state = ActRespawningState.END;
			}
		}
		switch (state)
		{
		case ActRespawningState.SPLINE:
		{
			TrackChunkHitInfo trackChunkHitInfo = physics.lastChunkBelowHitInfo;
			if (trackChunkHitInfo.chunk != null)
			{
				// The tangent distance is capped at the waypoint half width; if it differs from
				// the target's by 2 or more, the avatar steps one unit sideways per frame, signed
				// opposite to (target minus current), otherwise not at all. Forward motion is
				// hitForward with its vertical part removed, scaled by splineSpeed for this frame.
				float tangentDistance = Mathf.Min(trackChunkHitInfo.pathTangetDistance, trackChunkHitInfo.waypoint.halfWidth);
				float sideStep = (!(Mathf.Abs(targetTangentDistance - tangentDistance) < 2f)) ? (Mathf.Sign(targetTangentDistance - tangentDistance) * -1f) : 0f;
				Vector3 side = Vector3.Cross(trackChunkHitInfo.hitForward, trackChunkHitInfo.hitNormal).normalized;
				Vector3 a = Vector3.Exclude(Vector3.up, trackChunkHitInfo.hitForward) * splineSpeed * Time.deltaTime;
				Vector3 b = a + side * sideStep;
				Vector3 position2 = trackChunkHitInfo.hitPoint;
				position2 += b;
				// Placed at the surface hit point plus the normal's vertical part, about one unit
				// above flat ground.
				position2.y += trackChunkHitInfo.hitNormal.y;
				// Switches to FALL once the target lies behind the motion direction or within 0.5
				// units; this frame's move still applies.
				if (Vector3.Dot(a.normalized, (targetPosition - avatar.trans.position).normalized) < 0f || (targetPosition - avatar.trans.position).magnitude < 0.5f)
				{
					state = ActRespawningState.FALL;
				}
				avatar.trans.position = position2;
				physics.UpdateLastChunkBelowInfo();
			}
			else
			{
				state = ActRespawningState.FALL;
			}
			break;
		}
		case ActRespawningState.LINEAL:
		{
			// Rise or sink vertically at 100 units per second above the start spot until reaching
			// target height.
			float y = Mathf.MoveTowards(avatar.trans.position.y, targetPosition.y, 100f * dt);
			avatar.trans.position = new Vector3(startPosition.x, y, startPosition.z);
			physics.UpdateLastChunkBelowInfo();
			if (y == targetPosition.y)
			{
				time = 0f;
				startPosition = avatar.trans.position;
				Vector3 toTarget = targetPosition - startPosition;
				Vector2 toTargetFlat = new Vector2(toTarget.x, toTarget.z);
				// Flight time at 100 units per second horizontally; 200 units away gives 2
				// seconds. startSpeedY solves dy = v*t - 40*t*t with dy here 0, giving 80;
				// maxHeight is three times the height at half time: (80*1 - 40*1)*3 = 120.
				parabolicTargetTime = toTargetFlat.magnitude / 100f;
				startSpeedY = (targetPosition.y - startPosition.y - -40f * parabolicTargetTime * parabolicTargetTime) / parabolicTargetTime;
				float halfTime = parabolicTargetTime / 2f;
				maxHeight = (startSpeedY * halfTime + -40f * halfTime * halfTime) * 3f;
				state = ActRespawningState.PARABOLIC;
			}
			break;
		}
		case ActRespawningState.PARABOLIC:
			if (time < parabolicTargetTime)
			{
				Vector3 toTarget = targetPosition - startPosition;
				Vector2 toTargetFlat = new Vector2(toTarget.x, toTarget.z);
				Vector2 normalized = toTargetFlat.normalized;
				// Horizontal offset grows at 100 units per second; height comes from the camera's
				// parabolicRespawnCurve scaled by maxHeight.
				normalized *= time * 100f;
				float progress = Mathf.Clamp01(time / parabolicTargetTime);
				float height = MonoBehaviorSingleton<CameraFollowPlayer>.Instance.parabolicRespawnCurve.Evaluate(progress) * maxHeight;
				avatar.trans.position = new Vector3(startPosition.x + normalized.x, startPosition.y + height, startPosition.z + normalized.y);
				avatar.trans.rotation = Quaternion.Slerp(startRotation, targetRotation, time / parabolicTargetTime);
				physics.UpdateLastChunkBelowInfo();
			}
			else
			{
				// Arc done: shown 50 units above the target with its rotation, and FALL covers
				// that at 100 units per second in 0.5 seconds.
				avatar.trans.position = targetPosition + Vector3.up * 100f * 0.5f;
				avatar.trans.rotation = targetRotation;
				avatar.ShowAvatar();
				state = ActRespawningState.FALL;
			}
			break;
		case ActRespawningState.FALL:
			avatar.trans.position = Vector3.MoveTowards(avatar.trans.position, targetPosition, 100f * dt);
			// Exact equality holds because MoveTowards returns the target itself once within one
			// step.
			if (avatar.trans.position == targetPosition)
			{
				state = ActRespawningState.END;
			}
			break;
		case ActRespawningState.EXIT_PORTAL:
			if (MonoBehaviorSingleton<TrackManager>.Instance.ExitPortalCompleted)
			{
				state = ActRespawningState.EXIT_PORTAL_END;
			}
			break;
		case ActRespawningState.EXIT_PORTAL_END:
			// Repeats every frame while this state lasts; no further state is set here.
			avatar.Reset(false, true);
			physics.EnableCharController();
			physics.UpdateLastChunkBelowInfo();
			break;
		case ActRespawningState.END:
			// Snaps the player to the target chunk, then resets avatar, controller, chunk info and
			// camera, again every frame until the action changes.
			MonoBehaviorSingleton<TrackManager>.Instance.SetupPlayerPosition(targetChunk, Vector3.zero, false);
			avatar.Reset(false, true);
			physics.EnableCharController();
			physics.UpdateLastChunkBelowInfo();
			MonoBehaviorSingleton<CameraFollowPlayer>.Instance.Reset();
			break;
		}
		Debug.DrawLine(position, avatar.trans.position, Color.red, 50f);
	}
}
