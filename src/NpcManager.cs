/* Keeps the NPC riders of a run. Now and then, past a random distance, it sends one of its prefabs
 * (eskimos, penguins) down the track some way ahead of the player, where the modes allow NPCs and
 * the tutorial is over; those left far behind leave the run. Reset (GameLogic, at each new game)
 * takes the ones it sent away and puts every NPC placed in the scene back on its feet; an NPC that
 * died (ActNpcDead, once its death has played) leaves the run until the next reset. */
using System.Collections.Generic;
using UnityEngine;

public class NpcManager : MonoBehaviorSingleton<NpcManager>
{
	public GameObject[] npcPrefabs = new GameObject[0];
	public float minDistanceBetweenNpcs = 150f;
	public float maxDistanceBetweenNpcs = 350f;
	/// <summary>
	/// Metres ahead of the player where a new NPC starts.
	/// </summary>
	public float spawnAheadDistance = 80f;
	/// <summary>
	/// Metres behind the player after which an NPC leaves the run.
	/// </summary>
	public float removeBehindDistance = 80f;
	/// <summary>
	/// NPCs sent down the track at once at most.
	/// </summary>
	public int maxNpcs = 2;

	private List<NpcAvatar> deadNpcs = new List<NpcAvatar>();
	private List<NpcAvatar> spawnedNpcs = new List<NpcAvatar>();
	private float nextNpcDistance;

	public List<NpcAvatar> SpawnedNpcs { get { return spawnedNpcs; } }

	public void Reset()
	{
		for (int i = 0; i < spawnedNpcs.Count; i++)
		{
			if (spawnedNpcs[i])
			{
				spawnedNpcs[i].gameObject.SetActive(false);
				Destroy(spawnedNpcs[i].gameObject);
			}
		}
		spawnedNpcs.Clear();
		nextNpcDistance = Random.Range(minDistanceBetweenNpcs, maxDistanceBetweenNpcs);

		// the dead ones were put away: bring them back first
		for (int i = 0; i < deadNpcs.Count; i++)
		{
			if (deadNpcs[i])
			{
				deadNpcs[i].gameObject.SetActive(true);
			}
		}
		deadNpcs.Clear();
		NpcAvatar[] npcs = FindObjectsOfType<NpcAvatar>();
		for (int i = 0; i < npcs.Length; i++)
		{
			NpcAvatar npc = npcs[i];
			if (!npc)
			{
				continue;
			}
			if (npc.physics == null)
			{
				npc.Initialize();
			}
			npc.Reset(true, true);
		}
	}

	public void Update()
	{
		PlayerAvatar player = CharHelper.GetAvatar();
		if (npcPrefabs.Length == 0 || !player || !player.Alive || PauseManager.Pause || !GameModeManager.AllowCreateNpcs() || !MonoBehaviorSingleton<TrackManager>.IsAvailable())
		{
			return;
		}
		TrackManager track = MonoBehaviorSingleton<TrackManager>.Instance;
		if (track.TutorialActive || track.CurrentPath == null)
		{
			return;
		}
		float distance = track.PlayerDistance;

		for (int i = spawnedNpcs.Count - 1; i >= 0; i--)
		{
			NpcAvatar npc = spawnedNpcs[i];
			if (npc && npc.gameObject.activeSelf && track.CurrentPath.IsChunkAlive(npc.physics.lastChunkBelowHitInfo.chunk)
				&& npc.physics.lastChunkBelowHitInfo.pathDistanceAbsolute > distance - removeBehindDistance)
			{
				continue;
			}
			spawnedNpcs.RemoveAt(i);
			if (npc)
			{
				Destroy(npc.gameObject);
			}
		}

		if (distance >= nextNpcDistance && spawnedNpcs.Count < maxNpcs)
		{
			nextNpcDistance = distance + Random.Range(minDistanceBetweenNpcs, maxDistanceBetweenNpcs);
			Spawn(track, player);
		}
	}

	private void Spawn(TrackManager track, PlayerAvatar player)
	{
		TrackChunkHitInfo below = player.physics.lastChunkBelowHitInfo;
		if (below.chunk == null)
		{
			return;
		}
		TrackChunkHitInfo ahead = track.CurrentPath.GetChunkAheadInfo(below.chunk, below.pathDistanceAbsolute - below.chunk.absoluteDistance, spawnAheadDistance);
		if (ahead.chunk == null)
		{
			return;
		}
		GameObject prefab = npcPrefabs[Random.Range(0, npcPrefabs.Length)];
		Vector3 position = ahead.waypoint.GetTrackPosition(Random.Range(-0.5f, 0.5f) * ahead.waypoint.halfWidth) + ahead.waypoint.normal * AvatarAttributes.AVATAR_CENTER_FLOOR_DISTANCE;
		GameObject go = (GameObject)Instantiate(prefab, position, Quaternion.LookRotation(ahead.waypoint.forward, ahead.waypoint.normal));
		go.SetActive(true);
		NpcAvatar spawned = go.GetComponent<NpcAvatar>();
		spawned.Initialize();
		spawned.Reset(true, true);
		spawnedNpcs.Add(spawned);
	}

	public void OnNpcDied(NpcAvatar npc)
	{
		if (!npc || deadNpcs.Contains(npc))
		{
			return;
		}
		deadNpcs.Add(npc);
		npc.gameObject.SetActive(false);
	}
}
