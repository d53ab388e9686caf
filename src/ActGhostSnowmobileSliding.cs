/*
 * Ghost snowmobile sliding runs the shared ActSnowmobile behaviour and then adjusts roll on the
 * floor, once on entry with the frame's delta and then on every Update.
 */
using UnityEngine;


public class ActGhostSnowmobileSliding : ActSnowmobile
{
	public ActGhostSnowmobileSliding(Avatar avatar) : base(avatar, ActionCode.SNOWMOBILE_SLIDING){}
	
	public override void GetIn(params object[] list)
	{
		base.GetIn(list);
		UpdateRollRotationOnFloor(Time.deltaTime);
	}
	
	public override void Update (float dt)
	{
		base.Update(dt);
		UpdateRollRotationOnFloor(dt);
	}
}
