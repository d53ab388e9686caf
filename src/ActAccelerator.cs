/*
 * Runs a timed boost. On entry it copies the hit's multipliers from the shared flags and starts a
 * countdown in flags.acceleratorTime. Each Update first adjusts the shared acceleration, max-speed
 * and gravity multipliers, then moves the avatar on the floor or in the air. While more than
 * ACCELERATOR_SMOOTH_TIME remains, the multipliers are eased toward the boost values, and in the
 * last ACCELERATOR_SMOOTH_TIME seconds they are eased back to 1. GetOut resets the timer, the
 * easing state and the multipliers to 1, so leaving early leaves no boost behind.
 */
using UnityEngine;


public class ActAccelerator : IAction
{
	/// <summary>
	/// Length in seconds of the ease-back window at the end of the boost, also passed as the easing
	/// time to every MathUtils.SmoothDamp call.
	/// </summary>
	public const float ACCELERATOR_SMOOTH_TIME = 0.5f;
	
	// MultiplierT
	private float acceleratorMaxSpeedMultiplierT;
	private float acceleratorAccelerationMultiplierT;
	private float acceleratorGravityMultiplierT;
	
	/// <summary>
	/// Boost targets copied from the flags in GetIn; the default 1 leaves speed, acceleration and
	/// gravity unchanged.
	/// </summary>
	private float acceleratorMaxSpeedMultiplier = 1;
	private float acceleratorAccelerationMultiplier = 1;
	private float acceleratorGravityMultiplier = 1;
	
	public ActAccelerator(Avatar avatar) : base(avatar, ActionCode.ACCELERATOR){}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		// Example: a hit duration of 3 gives about 2.5 s of easing toward the boost, then 0.5 s of
		// easing back to 1.
		flags.acceleratorTime  =  flags.acceleratorHitDuration;
		
		acceleratorMaxSpeedMultiplier = flags.acceleratorHitVelocityMultiplier;
		acceleratorAccelerationMultiplier = flags.acceleratorHitAccelerationMultiplier;
		acceleratorGravityMultiplier  = flags.acceleratorHitGravityMultiplier;
		
		// When the hit supplies a new heading, the speed is kept but redirected along the new
		// forward axis: a velocity of magnitude 12 becomes 12 units along the new facing.
		if(avatar.flags.acceleratorHitUseNewRotation)
		{
			avatar.trans.rotation = flags.acceleratorHitNewRotation;
			physics.velocity = avatar.trans.rotation * Vector3.forward * physics.velocity.magnitude;
		}
		
		// Called only after the hit's values have been copied out of the flags.
		flags.AcceleratorHitHandled();
	}
	
	public override void GetOut()
	{
		flags.acceleratorTime = 0f;
		// Zeroing the ref state fields keeps the next boost from starting with leftover easing
		// momentum.
		this.acceleratorAccelerationMultiplierT = 0f;
		this.acceleratorMaxSpeedMultiplierT = 0f;
		this.acceleratorGravityMultiplierT = 0f;
		flags.accelerationMultiplier = 1;
		flags.maxSpeedMultiplier = 1;
		flags.gravityMultiplier = 1;
	}
	
	public override void Update (float dt)
	{
		// The multipliers are updated before movement, so this frame's motion already uses them.
		UpdateAccelerator(dt);
		
		if(physics.IsOnFloor())
		{
			physics.MoveAvatarOnFloor(dt);
		}
		else
		{
			physics.MoveAvatarOnAir(dt);	
		}
	}
	
	private void UpdateAccelerator(float dt)
	{
		// acceleratorHitDuration can change in the middle of this effect so
		// we have to check for acceleratorTime being > 0
		if(flags.acceleratorTime > 0f)
		{
			flags.acceleratorTime -= Time.deltaTime;
			
			if(flags.acceleratorTime > ACCELERATOR_SMOOTH_TIME)
			{
				flags.accelerationMultiplier = MathUtils.SmoothDamp(flags.accelerationMultiplier , acceleratorAccelerationMultiplier, ref acceleratorAccelerationMultiplierT, ACCELERATOR_SMOOTH_TIME);
				flags.maxSpeedMultiplier = MathUtils.SmoothDamp(flags.maxSpeedMultiplier , acceleratorMaxSpeedMultiplier, ref acceleratorMaxSpeedMultiplierT, ACCELERATOR_SMOOTH_TIME);
				// Gravity is set directly rather than eased in this phase, so it switches to the
				// boost value on the first frame.
				flags.gravityMultiplier = acceleratorGravityMultiplier;
			
			}
			else if(flags.acceleratorTime > 0f && flags.acceleratorTime <= ACCELERATOR_SMOOTH_TIME)
			{
				// Once the timer is at or below 0.5 s, all three multipliers, gravity included,
				// are eased toward 1 instead of the boost values.
				flags.accelerationMultiplier = MathUtils.SmoothDamp(flags.accelerationMultiplier , 1f, ref acceleratorAccelerationMultiplierT, ACCELERATOR_SMOOTH_TIME);
				flags.maxSpeedMultiplier = MathUtils.SmoothDamp(flags.maxSpeedMultiplier , 1f, ref acceleratorMaxSpeedMultiplierT, ACCELERATOR_SMOOTH_TIME);
				flags.gravityMultiplier = MathUtils.SmoothDamp(flags.gravityMultiplier, 1f, ref acceleratorGravityMultiplierT, ACCELERATOR_SMOOTH_TIME);
			}
			else if(flags.acceleratorTime <= 0f)
			{
				// One step can take the timer below zero, so it is clamped, and everything is
				// restored to neutral, matching GetOut.
				flags.acceleratorTime = 0f;
				this.acceleratorAccelerationMultiplierT = 0f;
				this.acceleratorMaxSpeedMultiplierT = 0f;
				this.acceleratorGravityMultiplierT = 0f;
				flags.accelerationMultiplier = 1f;
				flags.maxSpeedMultiplier = 1f;
				flags.gravityMultiplier = 1f;
			}
			else
			{
				this.acceleratorAccelerationMultiplierT = 0f;
				this.acceleratorMaxSpeedMultiplierT = 0f;
				this.acceleratorGravityMultiplierT = 0f;
				
				flags.accelerationMultiplier = this.acceleratorAccelerationMultiplier;
				flags.maxSpeedMultiplier = this.acceleratorMaxSpeedMultiplier;
				flags.gravityMultiplier = this.acceleratorGravityMultiplier;
			}	
		}
	}
}
