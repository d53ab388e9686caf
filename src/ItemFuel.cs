/*
 * Pickup that refuels a player's active vehicle and plays the jetpack sound, only when a vehicle
 * exists.
 */
using UnityEngine;

public class ItemFuel : ItemPickup
{
	protected override void OnPickedUp(Avatar avatar)
	{
		if (avatar.IsPlayer && avatar.ActiveVehicle != null)
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_VEHICLE_JETPACK_EQUIP);
			avatar.ActiveVehicle.Refuel();
		}
	}
}
