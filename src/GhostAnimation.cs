/*
 * Drives the ghost's Animator each frame from the current playback sample's recorded flags and
 * values, together with the ghost's live state machine and vehicle. UpdateAnimation caches layer
 * 0's current and next state and the recorded sample, then runs the parameter updates in a fixed
 * order. UpdateWaitingStartVersus runs last, so while waiting for a versus start its values
 * override sprinting, onfloor and normalizedSpeed.
 */
using UnityEngine;

public class GhostAnimation : AvatarAnimation
{
	public GhostAvatar ghost;
	public Animator avatarAnimator;
	
	AnimatorStateInfo currentState;
	AnimatorStateInfo nextState;
	
	GhostRecordedPosition rec;
	float lastTrackRotation;
	float brakingDirectionSmoothed;
	
	float jetpackCooldown;

	bool IsStateJump (AnimatorStateInfo state)
	{
		return state.IsTag("jump");
	}
	
	bool IsStateBounce (AnimatorStateInfo state)
	{
		return state.IsTag("bounce") || state.IsTag("bounceEnd");
	}
	
	public override void UpdateAnimation ()
	{
		currentState = avatarAnimator.GetCurrentAnimatorStateInfo(0);
		nextState = avatarAnimator.GetNextAnimatorStateInfo(0);
		rec = ghost.ghostRecordingPlayer.currentRecordedPosition;
		
		UpdateJumping();
		UpdateSprinting();
		UpdateSpeed();
		UpdateTrackRotation();
		UpdateOnFloor();
		UpdateHitSomething();
		UpdateUsingVehicle();
		UpdateStomping();
		UpdateBraking();
		UpdateWaitingStartVersus();
	}
	
	/// <summary>
	/// jetpackCooldown is set to 1 while the jetpack state is active. It then counts down while
	/// airborne and is set to -1 on landing. Once it is negative it is no longer written, so the
	/// animator keeps the last value. Example: 0.3 s airborne after the jetpack gives 0.7.
	/// </summary>
	void UpdateUsingVehicle ()
	{
		if(ghost.avatarStateMachine.GetCurrentState() == ActionCode.USING_JETPACK)
		{
			avatarAnimator.SetBool("usingjetpack", true);
			jetpackCooldown = 1;
		}
		else
		{
			avatarAnimator.SetBool("usingjetpack", false);
			if(jetpackCooldown >= 0)
			{
				if(!avatar.physics.IsOnFloor())
				{
					jetpackCooldown -= Time.deltaTime;
				}
				else
				{
					jetpackCooldown = -1;
				}
				avatarAnimator.SetFloat("jetpackCooldown", jetpackCooldown);
			}
		}
		
		avatarAnimator.SetBool("onsnowmobile", avatar.ActiveVehicleType == VehicleType.Snowmobile);
	}
	
	void UpdateWaitingStartVersus ()
	{
		if(ghost.avatarStateMachine.GetCurrentState() == ActionCode.WAITING_VERSUS_START)
		{
			avatarAnimator.SetBool("sprinting", true);
			avatarAnimator.SetBool("onfloor", true);
			avatarAnimator.SetFloat("normalizedSpeed", 1);
		}
	}
	
	void UpdateJumping()
	{
		bool jumping = (
			avatar.ActiveVehicleType == VehicleType.None &&
			((rec.animationFlags & GhostRecorderAnimationFlags.Jumping) != 0 ||
			(rec.animationFlags & GhostRecorderAnimationFlags.DoubleJumping) != 0));
		
		// jumpingStart is held false while the animator is in or entering a state tagged jump, so
		// it stays true only until the jump animation begins.
		if(IsStateJump(currentState) || IsStateJump(nextState))
		{
			avatarAnimator.SetBool("jumpingStart", false);
		}
		else
		{
			avatarAnimator.SetBool("jumpingStart", jumping);
		}
		avatarAnimator.SetBool("jumping", jumping);
		avatarAnimator.SetBool("doubleJumping", (avatar.ActiveVehicleType == VehicleType.None && (rec.animationFlags & GhostRecorderAnimationFlags.DoubleJumping) != 0));
	}
	
	void UpdateSprinting()
	{
		avatarAnimator.SetBool("sprinting", (avatar.ActiveVehicleType == VehicleType.None && (rec.animationFlags & GhostRecorderAnimationFlags.Sprinting) != 0));
	}
	
	void UpdateSpeed ()
	{
		float speed;
		// Speed is normalised against the sprint or the normal maximum, depending on the recorded
		// Sprinting flag; e.g. 15 over a MaxSpeed of 20 gives 0.75.
		if((rec.animationFlags & GhostRecorderAnimationFlags.Sprinting) != 0)
		{
			speed = ghost.ghostRecordingPlayer.currentSpeed / avatar.attributes.MaxSpeedSprinting;
		}
		else
		{
			speed = ghost.ghostRecordingPlayer.currentSpeed / avatar.attributes.MaxSpeed;
		}
		avatarAnimator.SetFloat("normalizedSpeed", speed);
	}
	
	void UpdateTrackRotation()
	{
		// MoveTowards limits the change to 180 units per second, so a jump in recorded rotation
		// blends in instead of snapping; braking direction is smoothed the same way at 5 per
		// second.
		lastTrackRotation = Mathf.MoveTowards(lastTrackRotation, rec.animationTrackRotation, 180 * Time.deltaTime);
		avatarAnimator.SetFloat("trackRotation", lastTrackRotation);
	}
	
	void UpdateOnFloor()
	{
		avatarAnimator.SetBool("onfloor", !((rec.animationFlags & GhostRecorderAnimationFlags.OnFloor) == 0));
	}
	
	void UpdateHitSomething()
	{
		avatarAnimator.SetBool("hitsomething", !((rec.animationFlags & GhostRecorderAnimationFlags.HitSomething) == 0));
		
		bool hitWall = !((rec.animationFlags & GhostRecorderAnimationFlags.HitWall) == 0);
		// hitwallStart follows the same pattern as jumpingStart, using states tagged bounce or
		// bounceEnd.
		if(IsStateBounce(currentState) || IsStateBounce(nextState))
		{
			avatarAnimator.SetBool("hitwallStart", false);
		}
		else
		{
			avatarAnimator.SetBool("hitwallStart", hitWall);
		}
		avatarAnimator.SetBool("hitwall", hitWall);
		avatarAnimator.SetBool("trip", !((rec.animationFlags & GhostRecorderAnimationFlags.HitTrip) == 0));
		avatarAnimator.SetBool("recovering", !((rec.animationFlags & GhostRecorderAnimationFlags.HitRecovering) == 0));
	}

	void UpdateStomping()
	{
		avatarAnimator.SetBool("stomping", (avatar.ActiveVehicleType == VehicleType.None && (rec.animationFlags & GhostRecorderAnimationFlags.Stomping) != 0));
	}
	
	void UpdateBraking()
	{
		brakingDirectionSmoothed = Mathf.MoveTowards(brakingDirectionSmoothed, rec.animationBrakingDirection, 5 * Time.deltaTime);
		avatarAnimator.SetFloat("brakingDirection", brakingDirectionSmoothed);
		avatarAnimator.SetBool("braking", (avatar.ActiveVehicleType == VehicleType.None && (rec.animationFlags & GhostRecorderAnimationFlags.Braking) != 0));
	}
}
