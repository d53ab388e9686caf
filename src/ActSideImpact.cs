/*
 * Instant action that reacts to a side hit. It plays a particle burst two units ahead, pushed
 * opposite to the sign of the side impact speed, and sets one second of side-impact
 * invulnerability. For the player it also shakes the camera and plays a sound.
 */
using UnityEngine;

public class ActSideImpact : IAction
{		
	public ActSideImpact(Avatar avatar) : base(avatar, ActionCode.SIDE_IMPACT)
	{
		this.instantAction = true;
	}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{							
		MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlaySideImpact(avatar.trans.position + avatar.trans.forward * 2f, avatar.trans.right * -Mathf.Sign(flags.sideImpactSpeed));
		flags.sideImpactInvulnerabilityTime = 1f;			
		if(avatar.IsPlayer)
		{
			MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().MediumCameraShake(0.5f);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_SIDE_IMPACT);	
		}
	}
	
	public override void GetOut()
	{
	}
	
	public override void Update(float dt)
	{
	}	
}
