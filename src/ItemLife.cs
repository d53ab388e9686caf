/// <summary>
/// Pickup that counts a life and adds one to the inventory for any avatar; only a player hears the
/// sound.
/// </summary>
public class ItemLife : ItemPickup
{
	protected override void OnPickedUp(Avatar avatar)
	{
		avatar.flags.collectedLifes++;
		avatar.inventory.AddLife();
		if (avatar.IsPlayer)
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_PICKUP_LIFE);
		}
	}
}
