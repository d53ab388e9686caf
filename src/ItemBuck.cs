/*
 * Pickup that, for a player only, plays the buck sound and adds one to the collected bucks.
 */
using UnityEngine;

public class ItemBuck : ItemPickup
{
	protected override void OnPickedUp(Avatar avatar)
	{
		if (avatar.IsPlayer)
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_PICKUP_BUCK);
			avatar.flags.collectedBucks++;
		}
	}
}
