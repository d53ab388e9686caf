/*
 * Places items at random on the road: after a stretch without items at the start of the run,
 * groups of up to maxItemsInGroup items follow each other about averageItemSeparationMeters apart
 * within a group, with an extra gap between groups; each item lands at a random spot across the
 * road, lifted between minFloorDistance and maxFloorDistance, and only where the road is not
 * steeper than maxFloorAngleTolerance degrees.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPlacerRandomOnTrack : ItemPlacer
{
	public float averageItemSeparationMeters = 60f;
	public float startingDistanceWithoutItems = 200f;
	public float minDistanceBetweenItemsGroup = 0f;
	public float maxDistanceBetweenItemsGroup = 0f;
	public int maxItemsInGroup = 1;
	public float minFloorDistance = 0f;
	public float maxFloorDistance = 0f;
	public float maxFloorAngleTolerance = 45f;
	/// <summary>
	/// Fraction of the half width items may use, so they keep off the walls.
	/// </summary>
	public float widthUsage = 0.8f;

	// Absolute track distance of the next item, and items left in the current group.
	private float nextItemDistance;
	private int itemsLeftInGroup;

	public override void Reset()
	{
		nextItemDistance = startingDistanceWithoutItems;
		itemsLeftInGroup = 0;
	}

	protected override string[] FilterActiveItemIds(string[] ids)
	{
		return ids;
	}

	public override void PlanItems(RandomGenerator rnd, TrackChunkBehavior chunkBehavior, List<float> distances)
	{
		TrackChunk chunk = chunkBehavior.chunk;
		float start = chunk.absoluteDistance;
		float end = start + chunk.Length();
		if (nextItemDistance < start)
		{
			nextItemDistance = start + rnd.Range(0f, averageItemSeparationMeters);
		}
		while (nextItemDistance < end)
		{
			distances.Add(nextItemDistance - start);
			if (itemsLeftInGroup <= 0)
			{
				itemsLeftInGroup = rnd.Range(1, Mathf.Max(1, maxItemsInGroup) + 1);
			}
			itemsLeftInGroup--;
			float gap = Mathf.Max(1f, averageItemSeparationMeters * rnd.Range(0.5f, 1.5f));
			if (itemsLeftInGroup == 0)
			{
				gap += rnd.Range(minDistanceBetweenItemsGroup, maxDistanceBetweenItemsGroup);
			}
			nextItemDistance += gap;
		}
	}

	public override void PlaceItem(TrackChunkBehavior chunkBehavior, RandomGenerator rnd, float distance, int index)
	{
		TrackChunk chunk = chunkBehavior.chunk;
		TrackWaypoint waypoint = WaypointInterpolator.InterpolateFromAbsoluteDistance(chunk.interpolatedWaypoints, distance);
		if (Vector3.Angle(chunk.rotation * waypoint.normal, Vector3.up) > maxFloorAngleTolerance)
		{
			return;
		}
		float across = rnd.Range(-waypoint.halfWidth, waypoint.halfWidth) * widthUsage;
		Vector3 position = waypoint.GetTrackPosition(across) + waypoint.normal * rnd.Range(minFloorDistance, maxFloorDistance);
		CreateItem(chunkBehavior, rnd, PickItemId(rnd), position, waypoint.forward, waypoint.normal);
	}
}
