/// <summary>
/// Spawner that, besides spawning, gives its points to a player through ItemPoints.
/// </summary>
public class ItemSpawnerPoints : ItemSpawner
{
	public int points = 100;

	protected override void OnPickedUp(Avatar avatar)
	{
		base.OnPickedUp(avatar);
		if (avatar.IsPlayer)
		{
			ItemPoints.OnPointsPickedUpByPlayer(points);
		}
	}
}
