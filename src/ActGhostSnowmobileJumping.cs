/*
 * Ghost snowmobile jump runs the shared ActSnowmobile update, then adjusts pitch for being in the
 * air.
 */
using UnityEngine;


public class ActGhostSnowmobileJumping : ActSnowmobile
{
	public ActGhostSnowmobileJumping(Avatar avatar) : base(avatar, ActionCode.SNOWMOBILE_JUMPING){}
	
	public override void Update (float dt)
	{
		base.Update(dt);
		UpdatePitchRotationOnAir(dt);
	}	
}
