/*
 * Death state for ghost avatars: entry hides the ghost's arrow if one is assigned, removes any
 * jetpack and vehicle, and switches the ghost to its ragdoll.
 */
using UnityEngine;


public class ActGhostDead : IAction
{
	public ActGhostDead(Avatar avatar) : base(avatar, ActionCode.DEAD){}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		GameObject ghostArrow = ((GhostAvatar)avatar).ghostArrow;
		if (ghostArrow)
		{
			ghostArrow.SetActive(false);
		}
		// Unequip
		avatar.UnequipJetpack();
		avatar.UnequipVehicle();
		((GhostAvatar)avatar).ragdoll.EnableRagdoll();
	}
	
	public override void GetOut()
	{
		
	}
	
	public override void Update (float dt)
	{
	}
}
