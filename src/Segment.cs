/*
 * A stretch of track as shipped in the segment data files: a few chunks in a row, the item sets
 * that can fill them, the locations it fits, the distances at which it may appear and how likely it
 * is chosen.
 */
using UnityEngine;

public class Segment : IDataSerializable
{
	[DataSerializable]
	public string id = string.Empty;
	[DataSerializable]
	public LocationType location = LocationType.FrozenLane;
	[DataSerializable]
	public float probability = 1f;
	[DataSerializable]
	public float minDistance;
	[DataSerializable]
	public float maxDistance = float.MaxValue;
	[DataSerializable]
	public bool canBeFlipped = true;
	[DataSerializable]
	public bool isStart;
	[DataSerializable(factory = typeof(TrackChunkFactory))]
	public TrackChunk[] chunks = new TrackChunk[0];
	[DataSerializable(factory = typeof(SegmentItemsSetFactory))]
	public SegmentItemsSet[] itemSets = new SegmentItemsSet[0];

	public void Serialize(DataSerializer dataSerializer)
	{
		dataSerializer.Serialize("id", ref id);
		dataSerializer.Serialize("location", ref location);
		dataSerializer.Serialize("probability", ref probability);
		dataSerializer.Serialize("minDistance", ref minDistance);
		dataSerializer.Serialize("maxDistance", ref maxDistance);
		dataSerializer.Serialize("canBeFlipped", ref canBeFlipped);
		dataSerializer.Serialize("isStart", ref isStart);
		dataSerializer.Serialize("chunks", ref chunks, TrackChunkFactory.Instance);
		dataSerializer.Serialize("itemSets", ref itemSets, SegmentItemsSetFactory.Instance);
	}

	public bool FitsDistance(float distance)
	{
		return distance >= minDistance && distance <= maxDistance;
	}

	/// <summary>
	/// One of the item sets, weighted by probability; null when the segment has none.
	/// </summary>
	public SegmentItemsSet SelectItemsSet(RandomGenerator rnd, out int index)
	{
		index = -1;
		if (itemSets == null || itemSets.Length == 0)
		{
			return null;
		}
		float sum = 0f;
		for (int i = 0; i < itemSets.Length; i++)
		{
			sum += itemSets[i].probability;
		}
		float value = rnd.value * sum;
		for (int i = 0; i < itemSets.Length; i++)
		{
			value -= itemSets[i].probability;
			if (value <= 0f || i == itemSets.Length - 1)
			{
				index = i;
				return itemSets[i];
			}
		}
		return null;
	}

	public override string ToString()
	{
		return id;
	}
}
