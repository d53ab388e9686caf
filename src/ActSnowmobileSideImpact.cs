/*
 * Instant snowmobile reaction to a side hit. It plays a particle burst pushed opposite the
 * impact's sign and applies the vehicle's own invulnerability time. For the player it also shakes
 * the camera and plays a sound.
 */
using UnityEngine;

public class ActSnowmobileSideImpact : ActSnowmobile
{    	
	public ActSnowmobileSideImpact(Avatar avatar) : base(avatar, ActionCode.SNOWMOBILE_SIDE_IMPACT) {
    	instantAction = true;
    }

    public override void GetIn(params object[] list) {
    	base.GetIn(list);

		MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlaySideImpact(avatar.trans.position + avatar.trans.forward * 2f, avatar.trans.right * -Mathf.Sign(flags.sideImpactSpeed));
		flags.sideImpactInvulnerabilityTime = snowmobile.sideImpactInvulnerabilityTime;
		// The impact speed is cleared only after its sign has been used for the burst direction.
		flags.sideImpactSpeed = 0f;
		if(avatar.IsPlayer)
		{
			MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().MediumCameraShake(0.5f);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_SIDE_IMPACT);	
		}
   		snowmobile.VehicleSideImpact();
    }
}
