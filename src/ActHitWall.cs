/*
 * Drives an avatar through the knock-back after it strikes an obstacle. GetIn picks a bounce
 * direction, launches the avatar with horizontal and upward speed and plays the hit effects, then
 * Update runs a two-bounce sequence under gravity each frame until the avatar settles. A collider
 * near the head means bouncing backward off it; otherwise the avatar trips forward over it. State
 * is shared through flags (hitWallStateTime, hitWallBounceDirection, the accident distance
 * counters) and physics.velocity, and GetOut clears the state timer and opens a recovery window.
 */
using System;
using UnityEngine;

public class ActHitWall : IAction
{
	/// <summary>
	/// Together with hitWallSecondBounce this forms a sequence: GetIn sets the first flag, the
	/// first contact in Update swaps it for the second, and the next contact clears both.
	/// </summary>
	private bool hitWallFirstBounce;

	private bool hitWallSecondBounce;

	/// <summary>
	/// Counts down in Update; while it is positive no further unstick push is applied, so pushes
	/// come at most every 0.2 seconds.
	/// </summary>
	private float lastStuckTimer;

	/// <summary>
	/// Holds hitWallStateTime from the moment the second bounce landed; the trip puff waits until
	/// 0.4 seconds after it.
	/// </summary>
	private float secondBounceTripTimer;

	private bool tripLastBounce;

	/// <summary>
	/// True when nothing was near the head, so the avatar is thrown forward instead of back.
	/// </summary>
	private bool tripping;

	private bool landingSoundPlayed;

	public ActHitWall(Avatar avatar)
		: base(avatar, ActionCode.HIT_WALL)
	{
	}

	public override bool CanGetIn()
	{
		return true;
	}

	public override void GetIn(params object[] list)
	{
		physics.simulateHitWall = false;
		if (avatar.IsPlayer)
		{
			MonoBehaviorSingleton<ScreenSplatManager>.Instance.BurstScreenSplat(0.85f, 0.1f);
		}
		if (avatar.IsPlayer)
		{
			((PlayerAvatar)avatar).DispatchTravelledDistanceWithoutAccidentEvent();
			// On average one hit in ten bleeds the back of the head instead of the front.
			if (UnityEngine.Random.value < 0.1f)
			{
				avatar.GetComponent<PlayerBloodTexture>().BleedMember("Head_Back");
			}
			else
			{
				avatar.GetComponent<PlayerBloodTexture>().BleedMember("Head");
			}
		}
		flags.travelledDistanceSinceLastAccident = 0f;
		flags.travelledDistanceSinceLastAccidentPartial = 0f;
		// An item hit less than 0.2 seconds before the wall hit is shaken as well.
		if ((bool)(UnityEngine.Object)flags.lastItemHit && Time.time - flags.lastItemHitTime < 0.2f)
		{
			MonoBehaviorSingleton<TreeShaker>.Instance.TryShakeItem(flags.lastItemHit, avatar.IsPlayer);
		}
		if (physics.IsColliderInFrontNearHead())
		{
			// Bounce away from the obstacle, flattened to the horizontal plane so the bounce speed
			// is purely horizontal before the vertical part is added below.
			Vector3 normalized = (-avatar.trans.forward).normalized;
			normalized.y = 0f;
			normalized.Normalize();
			flags.hitWallBounceDirection = -1f;
			tripping = false;
			physics.velocity = normalized * avatar.attributes.AvatarHitWallBounceSpeed;
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayHitWall(avatar.transform.position, -avatar.transform.forward, false);
			if (avatar.IsPlayer)
			{
				MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().MediumCameraShake(0.5f);
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_HIT_WALL);
			}
		}
		else
		{
			Vector3 normalized = (avatar.trans.forward).normalized;
			normalized.y = 0f;
			normalized.Normalize();
			tripping = true;
			flags.hitWallBounceDirection = 1f;
			physics.velocity = normalized * avatar.attributes.AvatarHitWallBounceSpeed;
			if (avatar.IsPlayer)
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_HIT_WALL_TRIP);
			}
		}
		physics.velocity += Vector3.up * avatar.attributes.AvatarHitWallBounceVerticalSpeed;
		Quaternion rotation = avatar.trans.rotation;
		// Starts the move one frame of vertical bounce speed above the current spot.
		Vector3 position = avatar.trans.position + Vector3.up * Time.deltaTime * avatar.attributes.AvatarHitWallBounceVerticalSpeed;
		physics.UpdateLastChunkBelowInfo();
		physics.MoveAvatarSimple(position, rotation, false);
		hitWallFirstBounce = true;
		hitWallSecondBounce = false;
		tripLastBounce = false;
		flags.hitWallStateTime = 0f;
		landingSoundPlayed = false;
	}

	public override void GetOut()
	{
		// Grants three seconds of hit recovery on leaving and clears the state timer for the next
		// entry.
		flags.hitRecoveryTime = 3f;
		flags.hitWallStateTime = 0f;
	}

	public override void Update(float dt)
	{
		flags.hitWallStateTime += dt;
		bool onFloor = physics.IsOnFloor();
		bool hitSomething = physics.HitSomething();
		// First contact after launch: kick upward again with the second-bounce speed and treat
		// this frame as airborne, so the gravity branch below applies.
		if (hitSomething && hitWallFirstBounce)
		{
			hitWallFirstBounce = false;
			hitWallSecondBounce = true;
			onFloor = false;
			physics.velocity.y = avatar.attributes.AvatarHitWallSecondBounceVerticalSpeed;
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayBigSnowSplash(avatar.trans.position, avatar is PlayerAvatar);
			if (avatar.IsPlayer)
			{
				MonoBehaviorSingleton<ScreenSplatManager>.Instance.BurstScreenSplat(0.7f, 0.15f);
			}
		}
		else if (hitSomething && hitWallSecondBounce)
		{
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayMediumSnowSplash(avatar.transform.position + avatar.trans.up, avatar is PlayerAvatar);
			hitWallSecondBounce = false;
			secondBounceTripTimer = flags.hitWallStateTime;
		}
		else if (hitSomething && flags.hitWallStateTime - secondBounceTripTimer > 0.4f && !tripLastBounce && tripping)
		{
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlaySmallSnowPuff(avatar.trans.position - avatar.trans.forward * 0.2f - avatar.trans.up * 0.25f, avatar is PlayerAvatar);
			if (avatar.IsPlayer)
			{
				MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().MediumCameraShake(0.5f);
			}
			tripLastBounce = true;
		}
		Vector3 forward = avatar.trans.forward;
		float y = physics.velocity.y;
		float gravity = physics.GetGravity() * dt;
		// In the air gravity accumulates and horizontal motion is cut after MaxBounceDurationTime;
		// on the floor horizontal motion stops only from MinBounceDurationTime on, so the avatar
		// can slide until then.
		if (!onFloor)
		{
			physics.velocity.y += gravity;
			if (flags.hitWallStateTime > avatar.attributes.MaxBounceDurationTime)
			{
				physics.velocity.x = 0f;
				physics.velocity.z = 0f;
			}
		}
		else if (flags.hitWallStateTime >= avatar.attributes.MinBounceDurationTime)
		{
			physics.velocity.x = 0f;
			physics.velocity.z = 0f;
		}
		if (onFloor && !landingSoundPlayed)
		{
			landingSoundPlayed = true;
			if (avatar.IsPlayer)
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_HIT_WALL_LAND);
			}
		}
		lastStuckTimer -= dt;
		// Unstick check: airborne, vertical speed smaller than one frame of gravity, cooldown
		// elapsed and over 0.5 seconds into the state. It flips the direction and pushes along
		// forward at a quarter of the bounce speed; for example direction -1 becomes 1, giving
		// forward * -1 * speed * 0.25, a backward push.
		if (!onFloor && Mathf.Abs(y) < Mathf.Abs(gravity) && lastStuckTimer < 0f && flags.hitWallStateTime > 0.5f)
		{
			lastStuckTimer = 0.2f;
			flags.hitWallBounceDirection *= -1f;
			physics.velocity = forward * (0f - flags.hitWallBounceDirection) * avatar.attributes.AvatarHitWallBounceSpeed * 0.25f;
		}
		// Align to the floor, clamp the rotation, then move by velocity times dt.
		physics.AlignAvatarWithFloor(forward, onFloor, dt);
		avatar.trans.rotation = physics.ClampRotation(avatar.trans.rotation, avatar.trans.up, forward);
		physics.MoveAvatar(avatar.trans.position + physics.velocity * dt, avatar.trans.rotation, onFloor);
	}
}
