/*
 * The live track of a run: the chunks built so far that have not been recycled, in order, each with
 * its TrackChunkBehavior. AddChunk asks the track manager for the next chunk, places it after the
 * last one, builds it and queues its items: those of its segment item set (with the pickup slots
 * that the pickup spawner may fill) and those of its item generators. The queries find the chunk below
 * a position, the point some distance ahead along the track, and the distance run up to a chunk.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackPath
{
	/// <summary>
	/// How far above or below the road a position may be and still count as over it.
	/// </summary>
	public const float MAX_BELOW_DISTANCE = 200f;
	/// <summary>
	/// Metres beside the road edge that still count as over the chunk.
	/// </summary>
	public const float SIDE_MARGIN = 12f;
	/// <summary>
	/// Metres before or after a chunk that still count as over it when no chunk holds the position:
	/// where two chunks of different slope or heading meet, their end planes leave a thin wedge
	/// above the road that belongs to neither.
	/// </summary>
	public const float JOINT_MARGIN = 1f;

	private TrackManager manager;
	private List<TrackChunkBehavior> behaviors = new List<TrackChunkBehavior>();
	// Start distance and length of every chunk built on this path, by chunk id, so that distances
	// can be told for chunks already recycled.
	private List<float> chunkStartDistances = new List<float>();
	private List<float> chunkLengths = new List<float>();
	private TrackPointGenerator pointGenerator = new TrackPointGenerator();
	private RandomGenerator rnd = new RandomGenerator();
	private int nextChunkId;
	private float startDistance;

	public TrackPath(TrackManager manager, float startDistance, int seed)
	{
		this.manager = manager;
		this.startDistance = startDistance;
		rnd.Init(seed);
	}

	public int ChunkCount { get { return behaviors.Count; } }

	public List<TrackChunkBehavior> Behaviors { get { return behaviors; } }

	/// <summary>
	/// Builds the next chunk of the track and queues its items; returns its behavior, or null when
	/// the generators have nothing more.
	/// </summary>
	public TrackChunkBehavior AddChunk()
	{
		TrackChunkBehavior lastBehavior = GetLastChunkBehavior();
		TrackChunk lastChunk = lastBehavior != null ? lastBehavior.chunk : null;
		float distance = lastChunk != null ? lastChunk.absoluteDistance + lastChunk.Length() : startDistance;

		TrackChunk chunk = manager.GetNextChunkData(distance);
		if (chunk == null)
		{
			return null;
		}
		chunk.PlaceAfter(lastChunk, nextChunkId++);
		if (lastChunk == null)
		{
			chunk.absoluteDistance = startDistance;
			chunk.position = manager.PathOrigin;
		}

		TrackChunkBehavior behavior = TrackChunkBehaviorPool.Instance.GetInstance();
		behavior.name = "Chunk " + chunk.id + " (" + chunk.debugInfo.GetUniqueId() + ")";
		behavior.Init(chunk, pointGenerator, lastChunk, rnd.Range(0, int.MaxValue));
		behaviors.Add(behavior);
		chunkStartDistances.Add(chunk.absoluteDistance);
		chunkLengths.Add(chunk.Length());

		EnqueueItems(behavior);
		return behavior;
	}

	private void EnqueueItems(TrackChunkBehavior behavior)
	{
		TrackChunk chunk = behavior.chunk;
		List<ItemReference> references = TrackGenerator.GetSegmentItems(chunk);

		if (chunk.itemGenerators != null)
		{
			for (int i = 0; i < chunk.itemGenerators.Length; i++)
			{
				ItemGenerator generator = chunk.itemGenerators[i];
				if (generator == null || rnd.value > generator.probability)
				{
					continue;
				}
				ItemReference[] generated = generator.GenerateItems(chunk, rnd.Range(0, int.MaxValue));
				if (generated != null)
				{
					references.AddRange(generated);
				}
			}
		}

		for (int i = 0; i < references.Count; i++)
		{
			ItemReference reference = ResolveReference(references[i], chunk);
			if (reference == null || string.IsNullOrEmpty(reference.itemId))
			{
				continue;
			}
			if (reference.probability < 1f && rnd.value > reference.probability)
			{
				continue;
			}
			behavior.EnqueueItemCreation(reference, MonoBehaviorSingleton<ItemFactory>.Instance.GetItemType(reference.itemId));
		}
	}

	/// <summary>
	/// Selectors become one of their ids; pickup slots become what the pickup spawner hands out
	/// (null when it hands out nothing).
	/// </summary>
	private ItemReference ResolveReference(ItemReference reference, TrackChunk chunk)
	{
		SegmentItemReferenceSelector selector = reference as SegmentItemReferenceSelector;
		if (selector != null)
		{
			reference = selector.Select(rnd);
		}
		if (reference.itemId == ItemIds.PICKUP_PLACEHOLDER)
		{
			string itemId = MonoBehaviorSingleton<PickupSpawnerManager>.Instance.GetNextItemId(reference, chunk);
			if (string.IsNullOrEmpty(itemId))
			{
				return null;
			}
			ItemReference pickup = reference.Clone();
			pickup.itemId = itemId;
			return pickup;
		}
		return reference;
	}

	/// <summary>
	/// Creates up to steps queued items or decorations, nearest chunks first; false when nothing
	/// was left to create.
	/// </summary>
	public bool CreateItemsInQueue(int steps)
	{
		bool created = false;
		for (int i = 0; i < behaviors.Count && steps > 0; i++)
		{
			while (steps > 0 && behaviors[i].CreateItemsInQueue())
			{
				created = true;
				steps--;
			}
		}
		return created;
	}

	public void RemoveFirstChunk()
	{
		if (behaviors.Count > 0)
		{
			TrackChunkBehavior first = behaviors[0];
			behaviors.RemoveAt(0);
			TrackChunkBehaviorPool.Instance.ReturnInstance(first);
		}
	}

	public void Clear()
	{
		while (behaviors.Count > 0)
		{
			RemoveFirstChunk();
		}
	}

	public TrackChunk GetFirstChunk()
	{
		return behaviors.Count > 0 ? behaviors[0].chunk : null;
	}

	public TrackChunkBehavior GetLastChunkBehavior()
	{
		return behaviors.Count > 0 ? behaviors[behaviors.Count - 1] : null;
	}

	public bool IsChunkAlive(TrackChunk chunk)
	{
		return chunk != null && IndexOf(chunk) >= 0;
	}

	private int IndexOf(TrackChunk chunk)
	{
		for (int i = 0; i < behaviors.Count; i++)
		{
			if (ReferenceEquals(behaviors[i].chunk, chunk))
			{
				return i;
			}
		}
		return -1;
	}

	public TrackChunkBehavior GetChunkBehavior(TrackChunk chunk)
	{
		int index = IndexOf(chunk);
		return index >= 0 ? behaviors[index] : null;
	}

	public TrackChunkBehavior GetChunkBehavior(int chunkId)
	{
		for (int i = 0; i < behaviors.Count; i++)
		{
			if (behaviors[i].chunk.id == chunkId)
			{
				return behaviors[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The chunk after the given one, or null when it is the last (or not on the path).
	/// </summary>
	public TrackChunk GetNextChunk(TrackChunk chunk)
	{
		int index = IndexOf(chunk);
		if (index >= 0 && index + 1 < behaviors.Count)
		{
			return behaviors[index + 1].chunk;
		}
		return null;
	}

	public TrackChunkBehavior GetFirstChunkBehaviorBelongToSegment(Segment segment)
	{
		for (int i = 0; i < behaviors.Count; i++)
		{
			if (behaviors[i].chunk.segment == segment)
			{
				return behaviors[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Metres of track from the start of the run to a normalized distance inside chunk chunkId.
	/// </summary>
	public float GetTrackDistanceUpToChunk(int chunkId, float trackDistanceNormalized)
	{
		if (chunkId < 0 || chunkId >= chunkStartDistances.Count)
		{
			return 0f;
		}
		return chunkStartDistances[chunkId] + chunkLengths[chunkId] * trackDistanceNormalized;
	}

	/// <summary>
	/// The chunk the position is over, with the point of the road below it; an empty hit info
	/// (chunk null) when the position is over no chunk.
	/// </summary>
	public TrackChunkHitInfo GetChunkBelowInfo(Vector3 position, Vector3 direction, Vector3 forward, float radius)
	{
		return FindBelow(0, behaviors.Count, position, direction, radius);
	}

	/// <summary>
	/// Like GetChunkBelowInfo; the path's answer comes from the road geometry alone, so platforms
	/// never count.
	/// </summary>
	public TrackChunkHitInfo GetChunkBelowInfoWithoutPlatforms(Vector3 position, Vector3 direction, Vector3 forward, float radius)
	{
		return FindBelow(0, behaviors.Count, position, direction, radius);
	}

	/// <summary>
	/// The chunk below position among chunk and the chunks up to maxAhead metres after it, within
	/// maxDistance of the road.
	/// </summary>
	public TrackChunkHitInfo GetChunkAheadAndBelowInfo(TrackChunk chunk, Vector3 position, Vector3 direction, float radius, float maxAhead, float maxDistance)
	{
		int start = Mathf.Max(0, IndexOf(chunk));
		int end = start;
		float covered = 0f;
		while (end < behaviors.Count && covered <= maxAhead)
		{
			covered += behaviors[end].chunk.Length();
			end++;
		}
		TrackChunkHitInfo info = FindBelow(start, end, position, direction, radius);
		if (info.chunk != null && Mathf.Abs(info.pathPlaneDistance) > maxDistance)
		{
			return new TrackChunkHitInfo();
		}
		return info;
	}

	private TrackChunkHitInfo FindBelow(int start, int end, Vector3 position, Vector3 direction, float radius)
	{
		TrackChunkHitInfo best = FindBelow(start, end, position, direction, radius, 0f);
		if (best.chunk == null)
		{
			best = FindBelow(start, end, position, direction, radius, JOINT_MARGIN);
		}
		if (best.chunk == null)
		{
			// high above the road (a flying vehicle) the wedge is as many times wider
			best = FindBelow(start, end, position, direction, radius, JOINT_MARGIN * 30f);
		}
		return best;
	}

	private TrackChunkHitInfo FindBelow(int start, int end, Vector3 position, Vector3 direction, float radius, float margin)
	{
		TrackChunkHitInfo best = new TrackChunkHitInfo();
		float bestScore = float.MaxValue;
		for (int i = start; i < end; i++)
		{
			TrackChunk chunk = behaviors[i].chunk;
			if (!chunk.ContainsAlongPath(position, margin))
			{
				continue;
			}
			TrackChunkHitInfo info = chunk.CalculateHitInfo(position);
			if (Mathf.Abs(info.pathTangetDistance) > info.waypoint.halfWidth + SIDE_MARGIN + radius)
			{
				continue;
			}
			if (info.pathPlaneDistance < -MAX_BELOW_DISTANCE || info.pathPlaneDistance > MAX_BELOW_DISTANCE)
			{
				continue;
			}
			// A road below the position is preferred to one above it.
			float score = info.pathPlaneDistance >= -radius ? info.pathPlaneDistance : MAX_BELOW_DISTANCE - info.pathPlaneDistance;
			if (score < bestScore)
			{
				bestScore = score;
				best = info;
			}
		}
		if (best.chunk != null)
		{
			best.hitForward = Vector3.ProjectOnPlane(best.waypoint.forward, best.hitNormal).normalized;
		}
		return best;
	}

	/// <summary>
	/// The point aheadDistance metres further along the track than distanceInChunk metres into
	/// chunk; chunk null when the track does not reach that far yet.
	/// </summary>
	public TrackChunkHitInfo GetChunkAheadInfo(TrackChunk chunk, float distanceInChunk, float aheadDistance)
	{
		int index = IndexOf(chunk);
		if (index < 0)
		{
			return new TrackChunkHitInfo();
		}
		float distance = distanceInChunk + aheadDistance;
		while (index < behaviors.Count)
		{
			TrackChunk current = behaviors[index].chunk;
			float length = current.Length();
			if (distance <= length)
			{
				return current.CalculateHitInfo(Mathf.Max(0f, distance));
			}
			distance -= length;
			index++;
		}
		return new TrackChunkHitInfo();
	}

	public bool HasItemType(ItemType itemType)
	{
		for (int i = 0; i < behaviors.Count; i++)
		{
			if (behaviors[i].HasItemType(itemType))
			{
				return true;
			}
		}
		return false;
	}
}
