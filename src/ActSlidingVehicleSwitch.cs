using UnityEngine;

/// <summary>
/// Instant action whose entry, exit and update all do nothing.
/// </summary>
public class ActSlidingVehicleSwitch : IAction
{	
	public ActSlidingVehicleSwitch(Avatar avatar) : base(avatar, ActionCode.SLIDING_VEHICLE_SWITCH)
	{
		instantAction = true;
	}
	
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
	
	public override void Update(float dt)
	{			
	}
}
