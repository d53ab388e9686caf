/*
 * Places a repeating sequence of items along both sides of the road, separationsBetweenItems
 * metres apart and sidewallDistance metres outside the road edge (boundary markers).
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPlacerSequenceOnSidewall : ItemPlacer
{
	public string[] itemIdsSequence = new string[0];
	public float separationsBetweenItems = 20f;
	public float sidewallDistance = 2.5f;

	// Absolute track distance of the next pair, and the place in the sequence.
	private float nextItemDistance;
	private int sequenceIndex;

	public override void Reset()
	{
		nextItemDistance = 0f;
		sequenceIndex = 0;
	}

	public override void PreInstantiateItems()
	{
		if (itemIdsSequence == null)
		{
			return;
		}
		for (int i = 0; i < itemIdsSequence.Length; i++)
		{
			MonoBehaviorSingleton<ItemPool>.Instance.PreInstantiateItem(itemIdsSequence[i], 4);
		}
	}

	public override void PlanItems(RandomGenerator rnd, TrackChunkBehavior chunkBehavior, List<float> distances)
	{
		TrackChunk chunk = chunkBehavior.chunk;
		float start = chunk.absoluteDistance;
		float end = start + chunk.Length();
		if (nextItemDistance < start)
		{
			nextItemDistance = start;
		}
		float step = Mathf.Max(1f, separationsBetweenItems);
		while (nextItemDistance < end)
		{
			// Each planned distance places the pair, left then right.
			distances.Add(nextItemDistance - start);
			distances.Add(nextItemDistance - start);
			nextItemDistance += step;
		}
	}

	public override void PlaceItem(TrackChunkBehavior chunkBehavior, RandomGenerator rnd, float distance, int index)
	{
		if (itemIdsSequence == null || itemIdsSequence.Length == 0)
		{
			return;
		}
		TrackChunk chunk = chunkBehavior.chunk;
		TrackWaypoint waypoint = WaypointInterpolator.InterpolateFromAbsoluteDistance(chunk.interpolatedWaypoints, distance);
		float side = index % 2 == 0 ? -1f : 1f;
		string itemId = itemIdsSequence[sequenceIndex % itemIdsSequence.Length];
		if (index % 2 == 1)
		{
			sequenceIndex++;
		}
		Vector3 position = waypoint.GetTrackPosition(side * (waypoint.halfWidth + sidewallDistance));
		CreateItem(chunkBehavior, rnd, itemId, position, waypoint.forward, waypoint.normal);
	}
}
