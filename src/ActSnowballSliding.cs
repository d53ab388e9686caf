using UnityEngine;

/// <summary>
/// Snowball on the ground: each update runs the snowball step and then floor movement. For the
/// player, entry starts a loop sound that fades out over ten seconds. Entry also plays a hard
/// landing sound when coming from a snowball jump or the air.
/// </summary>
public class ActSnowballSliding : ActSnowball
{ 
	private const float SLIDING_FADE_OUT_TIME = 10f;
	
	private SoundChannel soundChannelSliding;
	
	public ActSnowballSliding(Avatar avatar) : base(avatar, ActionCode.SNOWBALL_SLIDING)
	{
    }    
	
	public override void GetIn(params object[] list)
	{
		base.GetIn(list);
		if(avatar.IsPlayer) {
			soundChannelSliding = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_VEHICLE_SNOWBALL_LOOP);		
			if(soundChannelSliding != null) {
				soundChannelSliding.FadeOut(SLIDING_FADE_OUT_TIME,OnSlidingFadeOutComplete);
			}
			if(stateMahcine.GetPrevActionState() == ActionCode.SNOWBALL_JUMPING || stateMahcine.GetPrevActionState() == ActionCode.SNOWBALL_ON_AIR) {
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_LAND_HARD);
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
		// The fade callback clears the channel once the fade completes, so exit fades only a sound
		// that is still playing.
		if(soundChannelSliding != null) {
			soundChannelSliding.FadeOut(0.5f);
		}
	}
	
	public override void Update(float dt)
	{
		base.Update(dt);		
		physics.MoveAvatarOnFloor(dt);		
	}
}
