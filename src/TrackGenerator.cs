/*
 * The base of the track generators: hands the path one chunk after another, each a prepared copy
 * of a chunk of some segment, with the segment's item set chosen. It also loads and caches the
 * segment data files from Resources/Track/Segments, and builds a plain straight segment when a
 * file is missing so that a run can always start.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TrackGenerator : MonoBehaviour
{
	public const string SEGMENTS_PATH = "Track/Segments/";

	private static Dictionary<string, Segment[]> loadedSegments = new Dictionary<string, Segment[]>();

	protected RandomGenerator rnd = new RandomGenerator();

	// The segment being handed out, chunk by chunk.
	protected Segment currentSegment;
	protected int currentChunkIndex;
	protected int currentItemSetIndex;
	protected bool currentFlipped;

	public virtual void Reset()
	{
		rnd.Init(Random.Range(0, int.MaxValue));
		currentSegment = null;
		currentChunkIndex = 0;
	}

	/// <summary>
	/// True when the generator has no more chunks to give (the tutorial and the introduction end).
	/// </summary>
	public virtual bool IsFinished()
	{
		return false;
	}

	/// <summary>
	/// The segment that follows; null when there is none.
	/// </summary>
	protected abstract Segment SelectNextSegment(float absoluteDistance);

	/// <summary>
	/// A prepared copy of the next chunk, or null when the generator is finished.
	/// </summary>
	public TrackChunk GetNextChunk(float absoluteDistance)
	{
		if (currentSegment == null || currentChunkIndex >= currentSegment.chunks.Length)
		{
			currentSegment = SelectNextSegment(absoluteDistance);
			if (currentSegment == null || currentSegment.chunks.Length == 0)
			{
				currentSegment = null;
				return null;
			}
			currentChunkIndex = 0;
			int itemSetIndex;
			currentSegment.SelectItemsSet(rnd, out itemSetIndex);
			currentItemSetIndex = itemSetIndex;
			currentFlipped = currentSegment.canBeFlipped && rnd.value < 0.5f;
		}

		TrackChunk chunk = currentSegment.chunks[currentChunkIndex].Clone();
		chunk.segment = currentSegment;
		chunk.generator = this;
		chunk.chunkNumberInSegment = currentChunkIndex;
		chunk.itemSetNumber = currentItemSetIndex;
		chunk.Prepare(currentFlipped);
		chunk.debugInfo.segmentId = currentSegment.id;
		chunk.debugInfo.chunkNumber = currentChunkIndex;
		chunk.debugInfo.itemSetNumber = currentItemSetIndex;
		chunk.debugInfo.flipped = currentFlipped;
		currentChunkIndex++;
		return chunk;
	}

	/// <summary>
	/// The item references the chunk's segment item set places on it, flipped with the chunk.
	/// </summary>
	public static List<ItemReference> GetSegmentItems(TrackChunk chunk)
	{
		List<ItemReference> result = new List<ItemReference>();
		if (chunk.segment == null || chunk.itemSetNumber < 0 || chunk.segment.itemSets == null || chunk.itemSetNumber >= chunk.segment.itemSets.Length)
		{
			return result;
		}
		List<SegmentItemReference> items = chunk.segment.itemSets[chunk.itemSetNumber].GetItemsForChunk(chunk.chunkNumberInSegment);
		for (int i = 0; i < items.Count; i++)
		{
			ItemReference reference = items[i].Clone();
			if (chunk.debugInfo.flipped)
			{
				reference.positionOffset.x = -reference.positionOffset.x;
			}
			result.Add(reference);
		}
		return result;
	}

	/// <summary>
	/// The segments of one data file (cached), or a single plain segment when the file is missing
	/// or unreadable.
	/// </summary>
	public static Segment[] LoadSegments(string fileName, LocationType location)
	{
		Segment[] segments;
		if (loadedSegments.TryGetValue(fileName, out segments))
		{
			return segments;
		}
		TextAsset asset = Resources.Load(SEGMENTS_PATH + fileName, typeof(TextAsset)) as TextAsset;
		SegmentsFile file = null;
		if (asset != null)
		{
			file = DataSerializer.Deserialize(StringUtil.DecodeFrom64ToByteArray(asset.text), SegmentsFileFactory.Instance) as SegmentsFile;
		}
		if (file != null && file.segments != null && file.segments.Length > 0)
		{
			segments = file.segments;
		}
		else
		{
			Debug.LogWarning("TrackGenerator: segment file '" + fileName + "' not found, using a plain segment");
			segments = new Segment[] { CreatePlainSegment(fileName, location) };
		}
		loadedSegments[fileName] = segments;
		return segments;
	}

	/// <summary>
	/// Two straight chunks of 60 metres going gently downhill, with coins and a pickup slot.
	/// </summary>
	public static Segment CreatePlainSegment(string id, LocationType location)
	{
		Segment segment = new Segment();
		segment.id = id + "-plain";
		segment.location = location;
		segment.isStart = true;
		segment.chunks = new TrackChunk[2];
		for (int c = 0; c < segment.chunks.Length; c++)
		{
			TrackChunk chunk = new TrackChunk();
			chunk.sidewallType = location == LocationType.IcyCaves ? SidewallMeshGeneratorType.Cave : SidewallMeshGeneratorType.Hill;
			chunk.trackType = location == LocationType.IcyCaves ? TrackMaterialType.Ice : TrackMaterialType.Snow;
			chunk.waypoints = new TrackWaypoint[4];
			for (int i = 0; i < 4; i++)
			{
				TrackWaypoint w = new TrackWaypoint();
				w.position = new Vector3(0f, -i * 4f, i * 20f);
				chunk.waypoints[i] = w;
			}
			chunk.startPositions = new TrackChunkStartPosition[] { new TrackChunkStartPosition() };
			ItemGeneratorCoins coins = new ItemGeneratorCoins();
			chunk.itemGenerators = new ItemGenerator[] { coins };
			segment.chunks[c] = chunk;
		}
		SegmentItemsSet set = new SegmentItemsSet();
		SegmentItemReference pickup = new SegmentItemReference();
		pickup.itemId = ItemIds.PICKUP_PLACEHOLDER;
		pickup.chunkIndex = 1;
		pickup.trackDistance = 0.5f;
		pickup.positionOffset = new Vector3(0f, 1f, 0f);
		set.items = new SegmentItemReference[] { pickup };
		segment.itemSets = new SegmentItemsSet[] { set };
		return segment;
	}

	/// <summary>
	/// A segment by weighted random choice among those that fit the distance, avoiding the one
	/// given when there is another choice.
	/// </summary>
	protected Segment PickWeighted(IList<Segment> candidates, float absoluteDistance, Segment avoid)
	{
		List<Segment> fitting = new List<Segment>();
		for (int i = 0; i < candidates.Count; i++)
		{
			if (candidates[i].FitsDistance(absoluteDistance) && candidates[i] != avoid)
			{
				fitting.Add(candidates[i]);
			}
		}
		if (fitting.Count == 0)
		{
			for (int i = 0; i < candidates.Count; i++)
			{
				fitting.Add(candidates[i]);
			}
		}
		if (fitting.Count == 0)
		{
			return null;
		}
		float sum = 0f;
		for (int i = 0; i < fitting.Count; i++)
		{
			sum += fitting[i].probability;
		}
		float value = rnd.value * sum;
		for (int i = 0; i < fitting.Count; i++)
		{
			value -= fitting[i].probability;
			if (value <= 0f)
			{
				return fitting[i];
			}
		}
		return fitting[fitting.Count - 1];
	}
}
