/*
 * Instant action that equips a jetpack on entry and marks the pending vehicle hit handled; it has
 * no per-frame work.
 */
using UnityEngine;

public class ActEquipJetpack : IAction
{
	public ActEquipJetpack(Avatar avatar) : base(avatar, ActionCode.EQUIP_JETPACK)
	{
		instantAction = true;
	}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		avatar.EquipVehicle(VehicleType.Jetpack);
		flags.VehicleHitHandled();
	}
	
	public override void GetOut()
	{
	}
	
	public override void Update (float dt)
	{
	}
}
