/// <summary>
/// Spawner that also gives a player one skully, counted as an air pickup.
/// </summary>
public class ItemSpawnerSkully : ItemSpawner
{
	protected override void OnPickedUp(Avatar avatar)
	{
		base.OnPickedUp(avatar);
		if (avatar.IsPlayer)
		{
			ItemSkully.OnSkullyPickedUpByPlayer(avatar, PickupLocationType.Air);
		}
	}
}
