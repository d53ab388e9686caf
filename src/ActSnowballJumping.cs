/*
 * Snowball jump. Entry cancels any downward speed and adds a push along the ground normal equal to
 * JumpSpeed plus SecondJumpSpeed. Each update runs the snowball step and then air movement.
 */
using UnityEngine;

public class ActSnowballJumping : ActSnowball
{     
	public ActSnowballJumping(Avatar avatar) : base(avatar, ActionCode.SNOWBALL_JUMPING) {
    }	

    public override void GetIn(params object[] list) {
    	base.GetIn(list);
		flags.lastJumpStartButtonPressedTime = avatar.avatarInput.LastJumpPressedTime;
		if(physics.velocity.y < 0f) {
			physics.velocity.y = 0f;
		}			  
		physics.velocity += physics.lastChunkBelowHitInfo.hitNormal * (avatar.attributes.JumpSpeed + avatar.attributes.SecondJumpSpeed);
	}
	
	public override void GetOut()
	{
		base.GetOut();
	}
 	
 	public override void Update(float dt)
 	{
 		base.Update(dt);
		physics.MoveAvatarOnAir(dt);
 	}
}
