/*
 * Jetpack state for ghosts: entry takes the avatar's active vehicle as a jetpack and activates it,
 * each Update advances its animations, and exit deactivates it.
 */
using UnityEngine;


public class ActGhostUsingJetpack : IAction
{
	public ActGhostUsingJetpack(Avatar avatar) : base(avatar, ActionCode.USING_JETPACK){}
	
	private VehicleJetpack jetpack;
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		// With no active vehicle the field is null, and the Unity object checks below skip
		// activation, animation and deactivation.
		jetpack = (VehicleJetpack)avatar.ActiveVehicle;
		if (jetpack)
		{
			jetpack.VehicleActivated();
		}
	}
	
	public override void GetOut()
	{
		if (jetpack)
		{
			jetpack.VehicleDeactivated();
		}
	}
	
	public override void Update (float dt)
	{
		if (jetpack)
		{
			jetpack.UpdateAnimations(dt);
		}
	}
}
