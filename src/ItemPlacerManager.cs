/*
 * Holds the item placers of the scene (its children) and runs them for every chunk: it collects
 * their plans into the chunk's ItemPlacerQueue and places one planned item per call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPlacerManager : MonoBehaviorSingleton<ItemPlacerManager>
{
	public ItemPlacer[] itemPlacers = new ItemPlacer[0];

	private List<float> plan = new List<float>();

	protected override void Initialize()
	{
		if (itemPlacers == null || itemPlacers.Length == 0)
		{
			itemPlacers = GetComponentsInChildren<ItemPlacer>(true);
		}
	}

	public void Reset()
	{
		for (int i = 0; i < itemPlacers.Length; i++)
		{
			itemPlacers[i].Reset();
		}
	}

	/// <summary>
	/// The extra items every placer wants on this chunk.
	/// </summary>
	public ItemPlacerQueue GetAmountItemsToCreate(RandomGenerator rnd, TrackChunkBehavior chunkBehavior)
	{
		ItemPlacerQueue queue = new ItemPlacerQueue();
		for (int i = 0; i < itemPlacers.Length; i++)
		{
			ItemPlacer placer = itemPlacers[i];
			if (placer == null || !placer.ShouldAddItems(chunkBehavior))
			{
				continue;
			}
			plan.Clear();
			placer.PlanItems(rnd, chunkBehavior, plan);
			queue.Add(placer, plan);
		}
		return queue;
	}

	/// <summary>
	/// Places the next planned item of the queue on the chunk.
	/// </summary>
	public void AddItem(TrackChunkBehavior chunkBehavior, RandomGenerator rnd, ItemPlacerQueue queue)
	{
		ItemPlacerQueue.Entry entry = queue.GetNextEntry();
		if (entry == null)
		{
			return;
		}
		int index = entry.next++;
		entry.placer.PlaceItem(chunkBehavior, rnd, entry.distances[index], index);
	}
}
