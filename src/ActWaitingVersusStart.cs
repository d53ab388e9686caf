/*
 * Holds an avatar before a versus race. Entry equips the current track's vehicle if it has one and
 * activates it unless it is a jetpack. Each update only refreshes which track chunk lies below.
 */
using UnityEngine;

public class ActWaitingVersusStart : IAction
{
    public ActWaitingVersusStart(Avatar avatar) : base(avatar, ActionCode.WAITING_VERSUS_START)
    {
    }

    public override bool CanGetIn()
    {
        return true;
    }

    public override void GetIn(params object[] list)
    {
		if (VehicleType.None != MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus.track.vehicle)
		{
			avatar.EquipVehicle(MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus.track.vehicle);
			
			if (avatar.ActiveVehicle.vehicleType != VehicleType.Jetpack)
			{
				avatar.ActiveVehicle.VehicleActivated();
			}
		}
    }

    public override void GetOut()
    {
    }

    public override void Update(float dt)
    {
		// the road below the start, for the first step of the race
		physics.UpdateLastChunkBelowInfo();
    }
}
