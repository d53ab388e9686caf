/*
 * A slot in a segment that holds one of several item ids, picked at random when the chunk is
 * built (for example one of a few traps).
 */
using UnityEngine;

public class SegmentItemReferenceSelector : SegmentItemReference
{
	[DataSerializable]
	public string[] itemIds = new string[0];

	public override void Serialize(DataSerializer dataSerializer)
	{
		base.Serialize(dataSerializer);
		string joined = itemIds != null ? string.Join(",", itemIds) : string.Empty;
		dataSerializer.Serialize("itemIds", ref joined);
		if (dataSerializer.ReadMode)
		{
			itemIds = string.IsNullOrEmpty(joined) ? new string[0] : joined.Split(',');
		}
	}

	/// <summary>
	/// A plain reference with one of the ids chosen by rnd; the stored itemId when the list is
	/// empty.
	/// </summary>
	public SegmentItemReference Select(RandomGenerator rnd)
	{
		SegmentItemReference selected = new SegmentItemReference();
		CopyTo(selected);
		if (itemIds != null && itemIds.Length > 0)
		{
			selected.itemId = itemIds[rnd.Range(0, itemIds.Length)];
		}
		return selected;
	}

	public override ItemReference Clone()
	{
		SegmentItemReferenceSelector newItem = new SegmentItemReferenceSelector();
		CopyTo(newItem);
		newItem.itemIds = itemIds;
		return newItem;
	}
}
