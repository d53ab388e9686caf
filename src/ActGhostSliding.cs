/*
 * Sliding state for ghost avatars; every callback is empty, so entering it changes nothing and
 * Update moves nothing.
 */
using UnityEngine;


public class ActGhostSliding : IAction
{
	public ActGhostSliding(Avatar avatar) : base(avatar, ActionCode.SLIDING){}
	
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
