/*
 * Sprinting state for ghost avatars; every callback is empty, so entering it changes nothing and
 * Update moves nothing.
 */
using UnityEngine;


public class ActGhostSprinting : IAction
{
	public ActGhostSprinting(Avatar avatar) : base(avatar, ActionCode.SPRINTING){}
	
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
