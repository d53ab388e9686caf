/*
 * Snowmobile second jump. Entry cancels any downward speed, pushes along the ground normal by
 * JumpSpeed alone, and plays the jump sound for the player. Each update runs the snowmobile step,
 * air movement and the air pitch tilt.
 */
using UnityEngine;

public class ActSnowmobileDoubleJumping : ActSnowmobile
{     	
	public ActSnowmobileDoubleJumping(Avatar avatar) : base(avatar, ActionCode.SNOWMOBILE_DOUBLE_JUMPING) {
    }	

    public override void GetIn(params object[] list) {
    	base.GetIn(list);
		flags.lastJumpStartButtonPressedTime = avatar.avatarInput.LastJumpPressedTime;
		if(physics.velocity.y < 0f) {
			physics.velocity.y = 0f;
		}
		physics.velocity += physics.lastChunkBelowHitInfo.hitNormal * avatar.attributes.JumpSpeed;
		if(avatar.IsPlayer){
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_JUMP);
		}
	}
	 	
 	public override void Update(float dt)
 	{
		base.Update(dt);
		physics.MoveAvatarOnAir(dt);
		UpdatePitchRotationOnAir(dt);
 	}
}
