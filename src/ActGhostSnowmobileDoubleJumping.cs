/*
 * Ghost snowmobile second jump runs the shared ActSnowmobile update, then adjusts pitch for being
 * in the air.
 */
using UnityEngine;


public class ActGhostSnowmobileDoubleJumping : ActSnowmobile
{
	public ActGhostSnowmobileDoubleJumping(Avatar avatar) : base(avatar, ActionCode.SNOWMOBILE_DOUBLE_JUMPING){}
	
	public override void Update (float dt)
	{
		base.Update(dt);
		UpdatePitchRotationOnAir(dt);
	}
}
