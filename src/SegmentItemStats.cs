/*
 * How many of one item id a segment set can place at most, used to pre-instantiate the item pool.
 */
public class SegmentItemStats
{
	public string itemId;
	public int amount;

	public SegmentItemStats(string itemId)
	{
		this.itemId = itemId;
	}
}
