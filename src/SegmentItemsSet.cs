/*
 * One way of filling a segment with items: the references for all its chunks, chosen among the
 * segment's sets by probability.
 */
using System.Collections.Generic;
using UnityEngine;

public class SegmentItemsSet : IDataSerializable
{
	[DataSerializable(factory = typeof(SegmentItemReferenceFactory))]
	public SegmentItemReference[] items = new SegmentItemReference[0];
	[DataSerializable]
	public float probability = 1f;

	public void Serialize(DataSerializer dataSerializer)
	{
		dataSerializer.Serialize("probability", ref probability);
		dataSerializer.Serialize("items", ref items, SegmentItemReferenceFactory.Instance);
	}

	/// <summary>
	/// The references that belong to one chunk of the segment.
	/// </summary>
	public List<SegmentItemReference> GetItemsForChunk(int chunkIndex)
	{
		List<SegmentItemReference> result = new List<SegmentItemReference>();
		if (items != null)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] != null && items[i].chunkIndex == chunkIndex)
				{
					result.Add(items[i]);
				}
			}
		}
		return result;
	}
}
