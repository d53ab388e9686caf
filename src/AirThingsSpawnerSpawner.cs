/*
 * An air spawner whose item is itself a spawner pickup (a trail of coins or points): it creates the
 * item named by GetSpawnerItemId at the free position the base class found above the track ahead,
 * and hands it to that chunk so it is recycled with the chunk. Subclasses choose the item and when
 * the spawner is active.
 */
using UnityEngine;

public abstract class AirThingsSpawnerSpawner : AirThingsSpawner
{
	protected override void SpawnItem(Vector3 position, TrackChunkBehavior chunkBehavior)
	{
		string itemId = GetSpawnerItemId();
		if (string.IsNullOrEmpty(itemId) || chunkBehavior == null)
		{
			return;
		}

		Item item = MonoBehaviorSingleton<ItemFactory>.Instance.CreateItem(itemId, position, Quaternion.identity, Vector3.one, false);
		if (item)
		{
			chunkBehavior.AddItem(item);
		}
	}

	protected abstract string GetSpawnerItemId();
}
