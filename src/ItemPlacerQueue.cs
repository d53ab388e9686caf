/*
 * The extra items still to place on one chunk: for each placer, the track distances it planned,
 * taken in order.
 */
using System.Collections.Generic;

public class ItemPlacerQueue
{
	public class Entry
	{
		public ItemPlacer placer;
		public List<float> distances = new List<float>();
		public int next;
	}

	private List<Entry> entries = new List<Entry>();

	public void Add(ItemPlacer placer, List<float> distances)
	{
		if (distances.Count == 0)
		{
			return;
		}
		Entry entry = new Entry();
		entry.placer = placer;
		entry.distances.AddRange(distances);
		entries.Add(entry);
	}

	public bool IsEmpty()
	{
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].next < entries[i].distances.Count)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The first entry with items left, or null.
	/// </summary>
	public Entry GetNextEntry()
	{
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].next < entries[i].distances.Count)
			{
				return entries[i];
			}
		}
		return null;
	}

	public void Clear()
	{
		entries.Clear();
	}
}
