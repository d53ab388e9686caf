/*
 * Drives the avatar's Animator from the player's state machine, physics and flags whenever
 * UpdateAnimation is called. Each call first pushes the latest steering input into a smoothing
 * ring buffer. It then caches the Animator's current and next state info, the action code and the
 * on-floor test, and runs a fixed list of updaters that each set a few parameters from those
 * cached values. Several "Start" booleans stay true only until the Animator is in, or moving to, a
 * state with the matching tag, so each transition fires once instead of repeating. Updaters later
 * in the list can overwrite parameters set earlier in the same call.
 */
using UnityEngine;

public class PlayerAvatarAnimation : AvatarAnimation
{
	/// <summary>
	/// Seconds the reaperClose pose lasts, and the extra seconds before it can play again.
	/// </summary>
	private const float REAPER_CLOSE_ANIMATION_MIN_TIME = 0.5f;
	private const float REAPER_CLOSE_ANIMATION_MAX_TIME = 1.5f;
	private const float REAPER_CLOSE_ANIMATION_DELAY_MIN_TIME = 2.5f;
	private const float REAPER_CLOSE_ANIMATION_DELAY_MAX_TIME = 4.5f;
	public const float TRACK_ROTATION_SPEED = 180f;				// deg/s
	/// <summary>
	/// Used both as the rounding step for steering input (tenths) and as the largest per-frame
	/// movement UpdateDirection accepts.
	/// </summary>
	private const float ROTATION_SMOOTH_PRECISION = 10f;

	public Animator avatarAnimator;
	
	float lastTrackRotation = 0;
	/// <summary>
	/// Ring buffer holding the last five rounded steering values; they start at zero.
	/// </summary>
	float[] smoothedValues = new float[5];
	int smoothedValuesIndex = 0;
	float reaperCloseAnimationTime;
	float reaperCloseAnimationDelay;

	/// <summary>
	/// Eased toward flags.brakingDirection so the animation blend does not snap.
	/// </summary>
	float brakingDirectionSmoothed;

	Vector3 currentPosition;
	Vector3 lastPosition;

	AnimatorStateInfo currentState;
	AnimatorStateInfo nextState;
	ActionCode avatarState;

	bool avatarOnFloor;
	/// <summary>
	/// Set to 1 while the jetpack is in use, then counts down while the avatar is in the air with
	/// the jetpack, and becomes -1 once that stops.
	/// </summary>
	float jetpackCooldown;

	bool IsStateBounce(AnimatorStateInfo state)
	{
		return state.IsTag("bounce") || state.IsTag("bounceEnd");
	}

	bool IsStateJump(AnimatorStateInfo state)
	{
		return state.IsTag("jump");
	}

	bool IsStateVictory(AnimatorStateInfo state)
	{
		return state.IsTag("victory");
	}

	bool IsStateSpringing(AnimatorStateInfo state)
	{
		return state.IsTag("spring");
	}
	
	public override void UpdateAnimation()
	{
		// Must run before UpdateTrackRotation reads the buffer's average.
		UpdateAvatarHorizontalRotationSmoothed();
		
		currentState = avatarAnimator.GetCurrentAnimatorStateInfo(0);
		nextState = avatarAnimator.GetNextAnimatorStateInfo(0);
		
		avatarState = avatar.avatarStateMachine.GetCurrentState();
		avatarOnFloor = avatar.physics.IsOnFloor();
		
		UpdateJumping();
		UpdateOnFloor();
		UpdateHitSomething();
		UpdateUsingVehicle();
		UpdateAccelerating();
		UpdateSprinting();
		UpdateBraking();
		UpdateSpeed();
		UpdateTrackRotation();
		UpdateReaperClose();
		UpdateGrinding();
		UpdateDirection();
		UpdateStomping();
		UpdateSpringingOrSnowballing();
		UpdateSmack();
		// Placed after the sprint, floor and speed updaters so its forced values win while waiting
		// for a versus start.
		UpdateWaitingStartVersus();
		UpdateVersusVictory();
	}

	private void UpdateVersusVictory()
	{
		// Victory requires the first end-race position to be the player and alive.
		bool victory = (avatarState == ActionCode.VERSUS_FINISHED &&
			MonoBehaviorSingleton<VersusManager>.Instance.GetEndRacePosition(0).isPlayer &&
			MonoBehaviorSingleton<VersusManager>.Instance.GetEndRacePosition(0).alive);

		// Keeps victoryStart true only until a victory-tagged state is current or next, so the
		// entry transition fires once.
		if(IsStateVictory(currentState) || IsStateVictory(nextState))
			avatarAnimator.SetBool("victoryStart", false);
		else
			avatarAnimator.SetBool("victoryStart", victory);

		avatarAnimator.SetBool("victory", victory);
	}

	private void UpdateWaitingStartVersus()
	{
		if(avatarState == ActionCode.WAITING_VERSUS_START)
		{
			avatarAnimator.SetBool("sprinting", true);
			avatarAnimator.SetBool("onfloor", true);
			avatarAnimator.SetFloat("normalizedSpeed", 1f);
		}
	}

	private void UpdateSmack()
	{
		avatarAnimator.SetBool("smacking", avatar.flags.smackedNpc);

		if(avatar.flags.smackedNpc)
			avatarAnimator.SetFloat("smackingDirection", avatar.flags.smackedNpcDirection);
	}

	private void UpdateSpringingOrSnowballing()
	{
		// The snowball states reuse the spring animation.
		bool spring = avatarState == ActionCode.SAFETY_SPRING || avatarState == ActionCode.SNOWBALL_SLIDING
			|| avatarState == ActionCode.SNOWBALL_JUMPING || avatarState == ActionCode.SNOWBALL_ON_AIR;

		if(IsStateSpringing(currentState) || IsStateSpringing(nextState))
			avatarAnimator.SetBool("springStart", false);
		else
			avatarAnimator.SetBool("springStart", spring);

		avatarAnimator.SetBool("springing", spring);
	}

	private void UpdateJumping()
	{
		bool jumping = avatarState == ActionCode.JUMPING || avatarState == ActionCode.DOUBLE_JUMPING ||
			avatarState == ActionCode.GRINDING_JUMPING;

		if(IsStateJump(currentState) || IsStateJump(nextState))
			avatarAnimator.SetBool("jumpingStart", false);
		else
			avatarAnimator.SetBool("jumpingStart", jumping);

		avatarAnimator.SetBool("jumping", jumping);

		avatarAnimator.SetBool("doubleJumping", avatarState == ActionCode.DOUBLE_JUMPING);

		avatarAnimator.SetFloat("airtime", avatar.flags.airTime);
		avatarAnimator.SetFloat("verticalBounceTime", avatar.VerticalElasticityTime);
	}

	private void UpdateOnFloor()
	{
		avatarAnimator.SetBool("onfloor", avatarOnFloor);
	}
	
	private void UpdateHitSomething()
	{
		avatarAnimator.SetBool("hitsomething", avatar.physics.HitSomething());

		bool hitwall = avatarState == ActionCode.HIT_WALL;

		if(IsStateBounce(currentState) || IsStateBounce(nextState))
			avatarAnimator.SetBool("hitwallStart", false);
		else
			avatarAnimator.SetBool("hitwallStart", hitwall);

		avatarAnimator.SetBool("hitwall", hitwall);
		
		// A trip is a wall hit with a positive bounce direction.
		avatarAnimator.SetBool("trip", avatarState == ActionCode.HIT_WALL && avatar.flags.hitWallBounceDirection > 0);
		avatarAnimator.SetBool("recovering", avatar.flags.hitRecoveryTime > 0);

		// Side impact speed is shown only while running or sprinting, and zero otherwise.
		if(avatarState == ActionCode.RUNNING || avatarState == ActionCode.SPRINTING)
			avatarAnimator.SetFloat("sideImpactSpeed", avatar.flags.sideImpactSpeed);
		else
			avatarAnimator.SetFloat("sideImpactSpeed", 0f);
	}
	
	private void UpdateUsingVehicle()
	{
		if(avatarState == ActionCode.USING_JETPACK)
		{
			avatarAnimator.SetBool("usingjetpack", true);
			jetpackCooldown = 1f;
		}
		else
		{
			avatarAnimator.SetBool("usingjetpack", false);
			
			// After the jetpack, the parameter keeps updating until it goes below zero. Landing or
			// changing vehicle jumps it straight to -1, which is the last value written.
			if(jetpackCooldown >= 0f)
			{
				if(avatarState == ActionCode.ON_AIR && avatar.ActiveVehicleType == VehicleType.Jetpack)
				{
					jetpackCooldown -= Time.deltaTime;
				}
				else
				{
					jetpackCooldown = -1f;
				}
				
				avatarAnimator.SetFloat("jetpackCooldown", jetpackCooldown);
			}
		}
		
		avatarAnimator.SetBool("onbird", avatar.ActiveVehicleType == VehicleType.Bird);
		avatarAnimator.SetBool("onsnowmobile", avatar.ActiveVehicleType == VehicleType.Snowmobile);
	}
	
	private void UpdateAccelerating()
	{
		avatarAnimator.SetBool("accelerating", avatar.flags.acceleratorTime > 0);
	}
	
	private void UpdateSprinting()
	{
		avatarAnimator.SetBool("sprinting", avatar.Sprinting);
	}

	private void UpdateBraking()
	{
		// Moves at 5 units per second, so going from 0 to 1 takes 0.2 s.
		brakingDirectionSmoothed = Mathf.MoveTowards(brakingDirectionSmoothed, avatar.flags.brakingDirection,
			5f * Time.deltaTime);

		avatarAnimator.SetFloat("brakingDirection", brakingDirectionSmoothed);
		avatarAnimator.SetBool("braking", avatarState == ActionCode.BRAKING);
	}

	private void UpdateSpeed()
	{
		// When the maximum speed is zero or equals the minimum, normalizedSpeed keeps its previous
		// value.
		if(avatar.physics.GetMaxSpeed() > 0f && avatar.physics.GetMinSpeed() != avatar.physics.GetMaxSpeed())
		{
			float normalizedSpeed = avatar.physics.GetNormalizedSpeed();
			avatarAnimator.SetFloat("normalizedSpeed", normalizedSpeed);
		}
	}
	
	private void UpdateTrackRotation()
	{
		if(avatar.physics.lastChunkBelowHitInfo.chunk != null && avatarOnFloor)
		{
			// Signed tilt of the surface normal from up around the track's forward axis. The
			// smoothed steering times 45 is added, the result is clamped to ±45, and it is
			// approached at 180 deg/s, so a 45-degree change takes 0.25 s.
			float currentTrackRotation = MathUtils.AngleSigned(Vector3.up,
				avatar.physics.lastChunkBelowHitInfo.hitNormal,
				avatar.physics.lastChunkBelowHitInfo.hitForward);

			currentTrackRotation = Mathf.Clamp(currentTrackRotation + GetAvatarHorizontalRotationSmoothed() * 45,
				-45, 45);
			
			lastTrackRotation = Mathf.MoveTowards(lastTrackRotation, currentTrackRotation, TRACK_ROTATION_SPEED *
				Time.deltaTime);
		}
		else
		{
			// In the air or with no chunk below, the tilt eases back to level at the same rate.
			lastTrackRotation = Mathf.MoveTowards(lastTrackRotation, 0, TRACK_ROTATION_SPEED * Time.deltaTime);
		}
		
		avatarAnimator.SetFloat("trackRotation", lastTrackRotation);
	}
	
	private void UpdateReaperClose()
	{
		// Both timers tick down every call, even when the reaper is not close.
		reaperCloseAnimationDelay -= Time.deltaTime;
		reaperCloseAnimationTime -= Time.deltaTime;
		
		if(avatarState == ActionCode.RUNNING && MonoBehaviorSingleton<ReaperManager>.Instance.IsReaperClose)
		{
			// Once the delay runs out, the pose shows for 0.5–1.5 s and the next one waits 2.5–4.5
			// s after that; for example, a time of 1 and a gap of 3 sets the delay to 4.
			if(reaperCloseAnimationDelay < 0)
			{
				reaperCloseAnimationTime = Random.Range(REAPER_CLOSE_ANIMATION_MIN_TIME,
					REAPER_CLOSE_ANIMATION_MAX_TIME);
				
				reaperCloseAnimationDelay = reaperCloseAnimationTime + Random.Range(REAPER_CLOSE_ANIMATION_DELAY_MIN_TIME,
					REAPER_CLOSE_ANIMATION_DELAY_MAX_TIME);
			}
			
			avatarAnimator.SetBool("reaperClose", reaperCloseAnimationTime > 0);
		}
		else
		{
			avatarAnimator.SetBool("reaperClose", false);
		}
	}
	
	private void UpdateGrinding()
	{
		avatarAnimator.SetBool("grinding", avatarState == ActionCode.GRINDING);
		avatarAnimator.SetBool("grindingJumping", avatarState == ActionCode.GRINDING_JUMPING);
	}
	
	private void UpdateDirection()
	{
		Vector3 currentPosition = avatarGameObjectTransform.position;
		Vector3 direction = currentPosition - lastPosition;
		float magnitude = direction.magnitude;
		
		// Uses this frame's displacement but skips moves under 0.001 and jumps of 10 units or
		// more.
		if(magnitude > 0.001f && magnitude < ROTATION_SMOOTH_PRECISION)
		{
			direction /= magnitude;
			avatarAnimator.SetFloat("directionY", direction.y);
			
			if(avatar.physics.lastChunkBelowHitInfo.chunk != null)
			{
				// Axis across the track, so directionX is the sideways share of the normalized
				// movement.
				Vector3 axis = Vector3.Cross(avatar.physics.lastChunkBelowHitInfo.hitForward,
					avatar.physics.lastChunkBelowHitInfo.hitNormal);
				
				float horizontalDirection =  Vector3.Dot(direction, axis);
				avatarAnimator.SetFloat("directionX", horizontalDirection);
			}
		}

		// Updated every call, so a skipped frame does not carry its movement into the next one.
		lastPosition = currentPosition;
	}

	private void UpdateStomping()
	{
		avatarAnimator.SetBool("stomping", avatarState == ActionCode.STOMPING);
	}

	public override bool IsHitWallAnimationFinished()
	{
		// The wall-hit animation counts as finished once the current state is tagged bounceEnd.
		return avatarAnimator.GetCurrentAnimatorStateInfo(0).IsTag("bounceEnd");
	}
	
	float GetAvatarHorizontalRotationSmoothed()
	{
		float horizontalRotation = 0;
		
		// Averages all five slots, including the initial zeros, so a single 1.0 entry first gives
		// 0.2.
		for(int i = smoothedValues.Length - 1 ; i >= 0  ; --i)
			horizontalRotation += smoothedValues[i];
		
		horizontalRotation /= smoothedValues.Length;
		
		return horizontalRotation;
	}
	
	private void UpdateAvatarHorizontalRotationSmoothed()
	{
		// Rounds to tenths, for example 0.437 × 10 rounds to 4 and becomes 0.4.
		float horizontalRotation = Mathf.RoundToInt(avatar.avatarInput.HorizontalRotation * ROTATION_SMOOTH_PRECISION) /
			ROTATION_SMOOTH_PRECISION;
		
		// The index only increases and the modulo wraps it onto the five slots, overwriting the
		// oldest value.
		smoothedValues[smoothedValuesIndex++ % smoothedValues.Length] = horizontalRotation;
	}
}
