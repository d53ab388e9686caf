/*
 * Instant action that equips the vehicle named by the pending vehicle hit, or a bird when the hit
 * names none, then marks the hit handled.
 */
using UnityEngine;

public class ActEquipBird : IAction
{
	public ActEquipBird(Avatar avatar) : base(avatar, ActionCode.EQUIP_BIRD)
	{
		instantAction = true;
	}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		if (flags.vehicleHitVehicle != null)
		{
			avatar.EquipVehicle(flags.vehicleHitVehicle);
		}
		else
		{
			avatar.EquipVehicle(VehicleType.Bird);
		}
		flags.VehicleHitHandled();
	}
	
	public override void GetOut()
	{
	}
	
	public override void Update (float dt)
	{
	}
}
