/*
 * Counts the items the loaded segments place, per item id: for each id the largest number one
 * segment item set places, so that the pool can be filled ahead of the run.
 */
using System.Collections.Generic;

public class SegmentsStats
{
	public class Stats
	{
		public Dictionary<string, SegmentItemStats> itemStats = new Dictionary<string, SegmentItemStats>();

		public void Max(string itemId, int amount)
		{
			SegmentItemStats stats;
			if (!itemStats.TryGetValue(itemId, out stats))
			{
				stats = new SegmentItemStats(itemId);
				itemStats.Add(itemId, stats);
			}
			if (amount > stats.amount)
			{
				stats.amount = amount;
			}
		}
	}

	public Stats allStats = new Stats();

	public void AddSegments(IList<Segment> segments)
	{
		for (int s = 0; s < segments.Count; s++)
		{
			AddSegment(segments[s]);
		}
	}

	public void AddSegment(Segment segment)
	{
		if (segment == null || segment.itemSets == null)
		{
			return;
		}
		for (int i = 0; i < segment.itemSets.Length; i++)
		{
			Dictionary<string, int> counts = new Dictionary<string, int>();
			SegmentItemReference[] items = segment.itemSets[i].items;
			if (items == null)
			{
				continue;
			}
			for (int j = 0; j < items.Length; j++)
			{
				if (items[j] == null || string.IsNullOrEmpty(items[j].itemId))
				{
					continue;
				}
				int count;
				counts.TryGetValue(items[j].itemId, out count);
				counts[items[j].itemId] = count + 1;
			}
			foreach (KeyValuePair<string, int> pair in counts)
			{
				allStats.Max(pair.Key, pair.Value);
			}
		}
	}
}
