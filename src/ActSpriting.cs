/*
 * Sprinting on the floor. Entry starts a fading sprint loop for the player and zeroes the sprint
 * distance counters. Each update plays accelerate cues while the avatar is slow, drains nitro,
 * advances the sprint timer and moves the avatar. On exit, the sprint distance is reported for the
 * player before the counters are zeroed again.
 */
using UnityEngine;

public class ActSpriting : IAction
{	
	private const float ACCELERATE_SOUND_DURATION = 0.3f;
	private const float SPRINTING_FADE_OUT_TIME = 10f;
	
	private SoundChannel soundChannelSprinting;
	private float lastAccelerateSoundTime;
	
	public ActSpriting(Avatar avatar) : base(avatar, ActionCode.SPRINTING)
	{
	}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		if(avatar.IsPlayer) {
			soundChannelSprinting = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_SPRINTING_LOOP);		
			if(soundChannelSprinting != null) {
				soundChannelSprinting.FadeOut(SPRINTING_FADE_OUT_TIME,OnSprintingFadeOutComplete);
			}
		}
		flags.sprintingDistance = 0f;
		flags.sprintingDistancePartial = 0f;
	}
	
	private void OnSprintingFadeOutComplete()
	{
		soundChannelSprinting = null;
	}	

	public override void GetOut()
	{
		// The distance event is dispatched before the counters are cleared below.
		if(avatar.IsPlayer) {
			((PlayerAvatar)avatar).DispatchSprintingDistanceEvent();
		}
		if(soundChannelSprinting != null) {
			soundChannelSprinting.FadeOut(0.5f);
		}
		flags.sprintingDistance = 0f;
		flags.sprintingDistancePartial = 0f;
	}
	
	public override void Update(float dt)
	{
		if(avatar.IsPlayer) {
			float normalizedSpeed = physics.GetNormalizedSpeed();
			// The accelerate cue plays below 90% of normalized speed, at most once every 0.3 s of
			// real time. That is a higher threshold and a shorter gap than plain sliding uses.
			if(normalizedSpeed < 0.9f && Time.realtimeSinceStartup > lastAccelerateSoundTime+ACCELERATE_SOUND_DURATION) {
				lastAccelerateSoundTime = Time.realtimeSinceStartup;
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_ACCELERATE);
			}			
		}
		// Nitro drains at NitroFuelConsumptionRate per second and is clamped at zero.
		if(flags.nitroFuel > 0f) {
			flags.nitroFuel -= dt * attributes.NitroFuelConsumptionRate;
			if(flags.nitroFuel < 0f) {
				flags.nitroFuel = 0f;
			}
		}
		flags.sprintingTimer += Time.deltaTime;	
		physics.MoveAvatarOnFloor(dt);
	}
}
