/*
 * Plain sliding on the floor. Update moves the avatar with the floor physics and, for the player,
 * plays an accelerate cue while the avatar is slow. Entry starts a sliding sound that fades out
 * over ten seconds.
 */
using UnityEngine;

public class ActSliding : IAction
{		
	private const float ACCELERATE_SOUND_DURATION = 0.5f;
	private const float SLIDING_FADE_OUT_TIME = 10f;
	
	private SoundChannel soundChannelSliding;
	private float lastAccelerateSoundTime;
	
	public ActSliding(Avatar avatar) : base(avatar, ActionCode.SLIDING)
	{
	}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		if(avatar.IsPlayer) {
			soundChannelSliding = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_SLIDING);		
			if(soundChannelSliding != null) {
				// The fade callback drops the channel reference, so GetOut does not fade a channel
				// that has already finished.
				soundChannelSliding.FadeOut(SLIDING_FADE_OUT_TIME,OnSlidingFadeOutComplete);
			}
		}
	}
	
	private void OnSlidingFadeOutComplete()
	{
		soundChannelSliding = null;
	}	

	public override void GetOut()
	{
		if(soundChannelSliding != null) {
			soundChannelSliding.FadeOut(0.5f);
		}
	}
	
	public override void Update(float dt)
	{
		if(avatar.IsPlayer) {
			float normalizedSpeed = physics.GetNormalizedSpeed();
			// Below two-thirds of normalized speed, the accelerate sound repeats at most once
			// every half second of real time.
			if(normalizedSpeed < 0.66f && Time.realtimeSinceStartup > lastAccelerateSoundTime+ACCELERATE_SOUND_DURATION) {
				lastAccelerateSoundTime = Time.realtimeSinceStartup;
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_ACCELERATE);
			}			
		}
		physics.MoveAvatarOnFloor(dt);
	}
}
