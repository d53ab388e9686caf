/*
 * Knows every item prefab, grouped in lists the pool and the spawners walk, and creates items by
 * id: from the item pool, placed in the world or on a chunk from an ItemReference, with their
 * stored parameters, editable transforms, colliders and random attributes applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemFactory : MonoBehaviorSingleton<ItemFactory>
{
	public GameObject[] backgroundObjects = new GameObject[0];
	public GameObject[] decorations = new GameObject[0];
	public GameObject[] obstacles = new GameObject[0];
	public GameObject[] traps = new GameObject[0];
	public GameObject[] rocks = new GameObject[0];
	public GameObject[] platforms = new GameObject[0];
	public GameObject[] powerups = new GameObject[0];
	public GameObject[] rails = new GameObject[0];
	public GameObject[] misc = new GameObject[0];
	public GameObject[] pickups = new GameObject[0];
	public GameObject[] treasure = new GameObject[0];
	public GameObject[] tutorial = new GameObject[0];

	private Dictionary<string, GameObject> prefabsById;
	private RandomGenerator defaultRandom = new RandomGenerator();

	protected override void Initialize()
	{
		prefabsById = null;
		defaultRandom.Init(Random.Range(0, int.MaxValue));
	}

	private void BuildIndex()
	{
		prefabsById = new Dictionary<string, GameObject>();
		GameObject[][] lists = new GameObject[][] { backgroundObjects, decorations, obstacles, traps, rocks, platforms, powerups, rails, misc, pickups, treasure, tutorial };
		for (int l = 0; l < lists.Length; l++)
		{
			if (lists[l] == null)
			{
				continue;
			}
			for (int i = 0; i < lists[l].Length; i++)
			{
				GameObject prefab = lists[l][i];
				if (prefab == null)
				{
					continue;
				}
				Item item = prefab.GetComponent<Item>();
				string id = item != null && !string.IsNullOrEmpty(item.itemId) ? item.itemId : prefab.name;
				if (!prefabsById.ContainsKey(id))
				{
					prefabsById.Add(id, prefab);
				}
			}
		}
	}

	/// <summary>
	/// The prefab with that item id, or null.
	/// </summary>
	public GameObject GetPrefab(string itemId)
	{
		if (string.IsNullOrEmpty(itemId))
		{
			return null;
		}
		if (prefabsById == null)
		{
			BuildIndex();
		}
		GameObject prefab;
		prefabsById.TryGetValue(itemId, out prefab);
		return prefab;
	}

	/// <summary>
	/// The type of the item with that id; Default when the id is unknown.
	/// </summary>
	public ItemType GetItemType(string itemId)
	{
		GameObject prefab = GetPrefab(itemId);
		if (prefab != null)
		{
			Item item = prefab.GetComponent<Item>();
			if (item != null)
			{
				return item.itemType;
			}
		}
		return ItemType.Default;
	}

	/// <summary>
	/// An item from the pool placed in world space, set up and initialized; null when the id is
	/// unknown (or the pool is empty and createNewIfPoolEmpty is false).
	/// </summary>
	public Item CreateItem(string itemId, Vector3 position, Quaternion rotation, Vector3 scale, bool disableColliders, string parameters = null, ItemReferenceEditableTransform[] editableTransforms = null, bool createNewIfPoolEmpty = true, RandomGenerator rnd = null)
	{
		Item item = MonoBehaviorSingleton<ItemPool>.Instance.GetInstance(itemId, position, rotation, createNewIfPoolEmpty);
		if (item == null)
		{
			return null;
		}
		Transform t = item.trans != null ? item.trans : item.transform;
		t.parent = null;
		t.position = position;
		t.rotation = rotation;
		t.localScale = scale;

		item.LoadDefaultParameters();
		if (!string.IsNullOrEmpty(parameters))
		{
			DataSerializer.Deserialize(item, StringUtil.DecodeFrom64ToByteArray(parameters));
		}
		item.LoadEditableTransforms(editableTransforms);

		if (disableColliders)
		{
			item.DisableColliders();
		}
		else
		{
			item.EnableColliders();
		}

		item.RandomizeAttributes(rnd != null ? rnd : defaultRandom);
		item.Init();
		return item;
	}

	/// <summary>
	/// An item for a chunk: placed at the reference's distance along the chunk, offset and turned
	/// by the reference, in world space. Rails get their path. The caller adds it to the chunk.
	/// </summary>
	public Item CreateItem(ItemReference itemReference, TrackChunk chunk, TrackChunkBehavior chunkBehavior)
	{
		if (itemReference == null || chunk == null)
		{
			return null;
		}
		TrackWaypoint waypoint = WaypointInterpolator.InterpolateFromTrackDistance(chunk.interpolatedWaypoints, itemReference.trackDistance);
		Vector3 localPosition = waypoint.position + itemReference.positionOffset;
		Quaternion localRotation = Quaternion.LookRotation(waypoint.forward, waypoint.normal) * itemReference.trackRotation;
		Vector3 position = chunk.TransformLocalPositionToGlobal(localPosition);
		Quaternion rotation = chunk.TransformLocalRotationToGlobal(localRotation);

		Item item = CreateItem(itemReference.itemId, position, rotation, itemReference.scale, itemReference.disableColliders, itemReference.parameters, itemReference.editableTransforms, true, null);
		if (item == null)
		{
			return null;
		}

		SegmentItemReferenceRail railReference = itemReference as SegmentItemReferenceRail;
		if (railReference != null)
		{
			RailNew rail = item.GetComponent<RailNew>();
			if (rail != null)
			{
				rail.InitRail(railReference);
			}
		}
		return item;
	}
}
