/*
 * An item placed by a segment's item set: an ItemReference that also names the chunk of the
 * segment it belongs to.
 */
using UnityEngine;

public class SegmentItemReference : ItemReference
{
	[DataSerializable]
	public int chunkIndex;

	public override void Serialize(DataSerializer dataSerializer)
	{
		base.Serialize(dataSerializer);
		dataSerializer.Serialize("chunkIndex", ref chunkIndex);
	}

	public override ItemReference Clone()
	{
		SegmentItemReference newItem = new SegmentItemReference();
		CopyTo(newItem);
		return newItem;
	}

	public override void CopyTo(ItemReference newItem)
	{
		base.CopyTo(newItem);
		SegmentItemReference segmentItem = newItem as SegmentItemReference;
		if (segmentItem != null)
		{
			segmentItem.chunkIndex = chunkIndex;
		}
	}
}
