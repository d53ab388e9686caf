/*
 * The base of the placers that add extra items to chunks as the track is built (traps, nitros,
 * breakables, boundary markers). For each chunk a placer plans the track distances where it
 * puts items; the chunk then asks it to place them one at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ItemPlacer : MonoBehaviour
{
	public string[] itemIds = new string[0];
	public float minScale = 1f;
	public float maxScale = 1f;
	public float minRotation = 0f;
	public float maxRotation = 0f;

	/// <summary>
	/// Whether the placer adds anything to this chunk at all.
	/// </summary>
	public virtual bool ShouldAddItems(TrackChunkBehavior chunkBehavior)
	{
		return true;
	}

	public virtual void Reset()
	{
	}

	/// <summary>
	/// The ids this placer may use now; subclasses narrow them (versus tracks).
	/// </summary>
	protected virtual string[] FilterActiveItemIds(string[] ids)
	{
		return ids;
	}

	/// <summary>
	/// Fills the item pool with a few copies of every id the placer uses.
	/// </summary>
	public virtual void PreInstantiateItems()
	{
		string[] ids = FilterActiveItemIds(itemIds);
		if (ids == null)
		{
			return;
		}
		for (int i = 0; i < ids.Length; i++)
		{
			MonoBehaviorSingleton<ItemPool>.Instance.PreInstantiateItem(ids[i], 2);
		}
	}

	/// <summary>
	/// Plans the distances along the chunk (metres from its start) where items go, in order.
	/// </summary>
	public abstract void PlanItems(RandomGenerator rnd, TrackChunkBehavior chunkBehavior, List<float> distances);

	/// <summary>
	/// Places one item at a planned distance; the index tells which of the chunk's planned items
	/// it is.
	/// </summary>
	public abstract void PlaceItem(TrackChunkBehavior chunkBehavior, RandomGenerator rnd, float distance, int index);

	protected string PickItemId(RandomGenerator rnd)
	{
		string[] ids = FilterActiveItemIds(itemIds);
		if (ids == null || ids.Length == 0)
		{
			return null;
		}
		return ids[rnd.Range(0, ids.Length)];
	}

	/// <summary>
	/// Creates the item at a chunk-space position and up direction and adds it to the chunk.
	/// </summary>
	protected Item CreateItem(TrackChunkBehavior chunkBehavior, RandomGenerator rnd, string itemId, Vector3 localPosition, Vector3 forward, Vector3 up)
	{
		if (string.IsNullOrEmpty(itemId))
		{
			return null;
		}
		TrackChunk chunk = chunkBehavior.chunk;
		Quaternion localRotation = Quaternion.LookRotation(forward, up) * Quaternion.Euler(0f, rnd.Range(minRotation, maxRotation), 0f);
		float scale = rnd.Range(minScale, maxScale);
		Item item = MonoBehaviorSingleton<ItemFactory>.Instance.CreateItem(itemId, chunk.TransformLocalPositionToGlobal(localPosition), chunk.TransformLocalRotationToGlobal(localRotation), Vector3.one * scale, false, null, null, true, rnd);
		if (item != null)
		{
			chunkBehavior.AddItem(item);
		}
		return item;
	}
}
