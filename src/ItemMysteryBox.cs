/// <summary>
/// Pickup that counts a mystery box for any avatar; only a player hears the pickup sound.
/// </summary>
public class ItemMysteryBox : ItemPickup
{
	protected override void OnPickedUp(Avatar avatar)
	{
		avatar.flags.collectedMysteryBoxes++;
        if (avatar.IsPlayer)
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_PICKUP_MYSTERY_BOX);
		}
	}
}
