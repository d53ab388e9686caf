/*
 * Snowmobile on the ground. Entry tilts at once and, for the player, starts the engine loop that
 * fades out over ten seconds. Each update runs the snowmobile step, floor movement and roll tilt.
 */
using UnityEngine;

public class ActSnowmobileSliding : ActSnowmobile
{ 	
	private const float SLIDING_FADE_OUT_TIME = 10f;	
	
	private SoundChannel soundChannelSliding;
	
	public ActSnowmobileSliding(Avatar avatar) : base(avatar, ActionCode.SNOWMOBILE_SLIDING)
	{
    }    
	
	public override void GetIn(params object[] list)
	{
		base.GetIn(list);
		UpdateRollRotationOnFloor(Time.deltaTime);		
		if(avatar.IsPlayer) {
			soundChannelSliding = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_VEHICLE_SNOWMOBILE_LOOP);		
			if(soundChannelSliding != null) {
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
		base.GetOut();
		// Fades only if the fade callback has not already cleared the channel.
		if(soundChannelSliding != null) {
			soundChannelSliding.FadeOut(0.5f);
		}
	}
	
	public override void Update(float dt)
	{
		base.Update(dt);		
		physics.MoveAvatarOnFloor(dt);
		UpdateRollRotationOnFloor(dt);
	}
}
