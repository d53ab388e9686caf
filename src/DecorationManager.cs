/*
 * Dresses chunks with decorations (trees, rocks, icicles). For each chunk it decides how many to
 * place from the chunk length and its kind of walls, then places them one at a time, each a
 * pooled copy of a prefab that fits the place chosen: on the hills beside an open road, on cave
 * walls and ceilings, or on the road's edge. Recycled chunks give their decorations back.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorationManager : MonoBehaviorSingleton<DecorationManager>
{
	public Decoration[] decorationPrefabs = new Decoration[0];
	/// <summary>
	/// Decorations per 100 metres of track.
	/// </summary>
	public float decorationsPer100Meters = 6f;
	public int maxDecorationsPerChunk = 20;
	/// <summary>
	/// How far beyond the road edge hill decorations go, in metres.
	/// </summary>
	public float hillMinDistance = 3f;
	public float hillMaxDistance = 25f;

	private Dictionary<Decoration, Stack<Decoration>> pools = new Dictionary<Decoration, Stack<Decoration>>();
	private Dictionary<Decoration, Decoration> prefabOf = new Dictionary<Decoration, Decoration>();
	private List<Decoration> candidates = new List<Decoration>();

	public void Reset()
	{
		foreach (Stack<Decoration> stack in pools.Values)
		{
			foreach (Decoration decoration in stack)
			{
				if (decoration != null && decoration.go != null)
				{
					decoration.go.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// How many decorations the chunk gets: its length times the density, with some random
	/// spread; none for chunks without walls or when there are no prefabs.
	/// </summary>
	public int GetAmountDecorationsToCreate(RandomGenerator rnd, TrackChunkBehavior chunkBehavior)
	{
		if (decorationPrefabs == null || decorationPrefabs.Length == 0 || chunkBehavior.chunk == null)
		{
			return 0;
		}
		if (chunkBehavior.chunk.sidewallMeshGenerator.type == SidewallMeshGeneratorType.None)
		{
			return 0;
		}
		float expected = chunkBehavior.chunk.Length() * decorationsPer100Meters / 100f;
		int amount = Mathf.RoundToInt(expected * rnd.Range(0.5f, 1.5f));
		return Mathf.Clamp(amount, 0, maxDecorationsPerChunk);
	}

	/// <summary>
	/// Places one decoration at a random spot of the chunk and hands it to the chunk.
	/// </summary>
	public void AddDecoration(TrackChunkBehavior chunkBehavior, RandomGenerator rnd)
	{
		TrackChunk chunk = chunkBehavior.chunk;
		if (chunk == null || chunk.interpolatedWaypoints.Length == 0)
		{
			return;
		}
		bool cave = chunk.sidewallMeshGenerator.hasCeiling;
		int place = cave ? rnd.Range(0, 3) : rnd.Range(0, 4);

		candidates.Clear();
		for (int i = 0; i < decorationPrefabs.Length; i++)
		{
			Decoration prefab = decorationPrefabs[i];
			if (prefab == null)
			{
				continue;
			}
			bool fits = cave ? (place == 0 ? prefab.placeOnWall : place == 1 ? prefab.placeOnCeil : prefab.placeOnTrack)
				: (place == 0 ? prefab.placeOnTrack : prefab.placeOnHill);
			if (fits)
			{
				candidates.Add(prefab);
			}
		}
		if (candidates.Count == 0)
		{
			return;
		}
		Decoration chosen = candidates[rnd.Range(0, candidates.Count)];

		TrackWaypoint waypoint = chunk.interpolatedWaypoints[rnd.Range(0, chunk.interpolatedWaypoints.Length)];
		float side = rnd.value < 0.5f ? -1f : 1f;
		Vector3 localPosition;
		Vector3 up = waypoint.normal;
		if (cave && place == 0)
		{
			localPosition = waypoint.GetTrackPosition(side * waypoint.halfWidth) + waypoint.normal * rnd.Range(0f, waypoint.height);
			up = -waypoint.tangent * side;
		}
		else if (cave && place == 1)
		{
			localPosition = waypoint.GetTrackPosition(rnd.Range(-waypoint.halfWidth, waypoint.halfWidth)) + waypoint.normal * (waypoint.height + 2f);
			up = -waypoint.normal;
		}
		else if (place == 0)
		{
			localPosition = waypoint.GetTrackPosition(side * (waypoint.halfWidth - chosen.radius));
		}
		else
		{
			float distance = waypoint.halfWidth + rnd.Range(hillMinDistance, hillMaxDistance) + chosen.radius;
			localPosition = waypoint.GetTrackPosition(side * distance) + waypoint.normal * waypoint.height * 0.5f;
		}

		Decoration decoration = GetInstance(chosen);
		Transform t = decoration.trans != null ? decoration.trans : decoration.transform;
		t.parent = chunkBehavior.transform;
		t.position = chunk.TransformLocalPositionToGlobal(localPosition);
		t.rotation = chunk.TransformLocalRotationToGlobal(Quaternion.LookRotation(Vector3.ProjectOnPlane(waypoint.forward, up).normalized, up) * Quaternion.Euler(0f, rnd.Range(0f, 360f), 0f));
		chunkBehavior.AddDecoration(decoration);
	}

	private Decoration GetInstance(Decoration prefab)
	{
		Stack<Decoration> stack;
		if (!pools.TryGetValue(prefab, out stack))
		{
			stack = new Stack<Decoration>();
			pools.Add(prefab, stack);
		}
		Decoration decoration;
		if (stack.Count > 0)
		{
			decoration = stack.Pop();
		}
		else
		{
			GameObject go = (GameObject)Instantiate(prefab.gameObject);
			decoration = go.GetComponent<Decoration>();
			decoration.go = go;
			decoration.trans = go.transform;
			if (decoration.renderers == null || decoration.renderers.Length == 0)
			{
				decoration.renderers = go.GetComponentsInChildren<Renderer>();
			}
			prefabOf[decoration] = prefab;
		}
		decoration.gameObject.SetActive(true);
		return decoration;
	}

	/// <summary>
	/// Deactivates the decorations and keeps them for reuse.
	/// </summary>
	public void ReturnDecorations(List<Decoration> decorations)
	{
		for (int i = 0; i < decorations.Count; i++)
		{
			Decoration decoration = decorations[i];
			if (decoration == null)
			{
				continue;
			}
			decoration.SwitchToDefaultShader();
			decoration.gameObject.SetActive(false);
			decoration.transform.parent = transform;
			Decoration prefab;
			if (prefabOf.TryGetValue(decoration, out prefab))
			{
				pools[prefab].Push(decoration);
			}
		}
	}
}
