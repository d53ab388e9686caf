/*
 * Double-jump state for ghost avatars; every callback is empty, so entering it changes no velocity
 * and Update moves nothing.
 */
using UnityEngine;


public class ActGhostDoubleJumping : IAction
{
	public ActGhostDoubleJumping(Avatar avatar) : base(avatar, ActionCode.DOUBLE_JUMPING){}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
	}
	
	public override void GetOut()
	{
		
	}
	
	public override void Update (float dt)
	{
	}
}
