/*
 * Jumping state for ghost avatars; every callback is empty, so entering it changes no velocity and
 * Update moves nothing.
 */
using UnityEngine;


public class ActGhostJumping : IAction
{
	public ActGhostJumping(Avatar avatar) : base(avatar, ActionCode.JUMPING){}
	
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
