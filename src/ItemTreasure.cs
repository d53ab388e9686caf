/// <summary>
/// Pickup that, for a player, plays the treasure sound and adds its skully count under the
/// configured location type.
/// </summary>
public class ItemTreasure : ItemPickup
{
	public PickupLocationType skullyLocation;
	public int skullies = 10;

	protected override void OnPickedUp(Avatar avatar)
	{
		if (avatar.IsPlayer)
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_PICKUP_TREASURE);
			avatar.AddSkullies(skullies, skullyLocation);
		}
	}
}
