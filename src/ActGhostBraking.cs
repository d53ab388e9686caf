/*
 * Braking state for ghost avatars under the BRAKING code; entry, exit and Update are empty, so no
 * movement runs here.
 */
using UnityEngine;


public class ActGhostBraking : IAction
{
	public ActGhostBraking(Avatar avatar) : base(avatar, ActionCode.BRAKING){}
	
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
