/*
 * Spawns items in the air ahead of the player at random distance intervals along the track. A
 * manager calls Init once and then UpdateSpawner every frame, while subclasses supply the
 * activation test, the spawn action and the size of the free volume to check. While the spawner is
 * active, once the player's path distance passes nextSpawnDistance, a point
 * spawnAheadPlayerDistance further along the path is lifted above the track. That point is tested
 * for clear space with physics queries and then handed to the subclass.
 */
using System;
using UnityEngine;

public class AirThingsSpawner : MonoBehaviour 
{
	public float minDistanceBetweenSpawns = 100.0f;
	public float maxDistanceBetweenSpawns = 200.0f;
	public float spawnAheadPlayerDistance = 300.0f;
	public float spawnFloorDistance = 40.0f;

	protected Avatar player;
	private bool spawnerActive;
	private float nextSpawnDistance;
	
	public void Init(PlayerAvatar player)
	{
		// Assigned before OnInit so overrides can already use player.
		this.player = player;
		OnInit();
	}
	
	public void Reset()
	{
		spawnerActive = false;
	}

	public void UpdateSpawner()
	{
		if (spawnerActive)
		{
			// Deactivating here leaves nextSpawnDistance stale, but the activation branch below
			// resets it to 0.
			if (!ShouldActivate())
			{
				spawnerActive = false;
				return;
			}

			float distance = player.physics.lastChunkBelowHitInfo.pathDistanceAbsolute;
			if (distance > nextSpawnDistance)
			{
				if (SpawnItem())
				{
					// Example: a spawn at distance 350 with a 100–200 range puts the next one
					// between 450 and 550.
					nextSpawnDistance = distance + UnityEngine.Random.Range(minDistanceBetweenSpawns, maxDistanceBetweenSpawns);
				}
			}
		}
		else if (ShouldActivate())
		{
			spawnerActive = true;
			// Zero makes the first active frame with a positive distance spawn at once.
			nextSpawnDistance = 0.0f;
		}
	}
	
	private bool SpawnItem()
	{
		Vector3 position;
		TrackChunkBehavior chunkBehavior;
		if (GetValidRandomItemPosition(out position, out chunkBehavior))
		{
			SpawnItem(position, chunkBehavior);
		}

		// Returns true whether or not a clear position was found, so each attempt schedules the
		// next spawn distance.
		return true;
	}
	
	private bool GetValidRandomItemPosition(out Vector3 position, out TrackChunkBehavior chunkBehavior)
	{
		position = Vector3.zero;
		chunkBehavior = null;
		
		TrackChunk chunk = player.physics.lastChunkBelowHitInfo.chunk;
		float chunkDistance = player.physics.lastChunkBelowHitInfo.waypoint.trackDistanceAbsolute;
		if (chunk != null)
		{
			TrackChunkHitInfo hitInfo = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkAheadInfo(chunk, chunkDistance, spawnAheadPlayerDistance);
			if (hitInfo.chunk != null)
			{
				chunkBehavior = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkBehavior(hitInfo.chunk);

				float extraFloorDistance = spawnFloorDistance;
				if (!hitInfo.chunk.trackMeshGenerator.hasFloor)
				{
					// Floorless chunks get a larger lift: the default 40 becomes max(80, 80) = 80,
					// and a setting of 50 becomes 100.
					extraFloorDistance = Mathf.Max(extraFloorDistance * 2.0f, 80.0f);
				}

				position = hitInfo.waypoint.position + (Vector3.up * extraFloorDistance);

				float length = GetRandomPositionLength();
				float radius = GetRandomPositionRadius();
				// With the base overrides, radius and length are both 0, giving a plain sphere
				// check of radius 4.
				if (length == 0)
				{
					// position is valid if the volume is not intersecting the track mesh
					if (!Physics.CheckSphere(position, radius + 4.0f))
					{
						return true;
					}
				}
				else
				{
					// direction should only be in XZ
					Vector3 directionXZ = hitInfo.hitForward;
					// Zeroing Y keeps the sweep horizontal even on sloped track.
					directionXZ.y = 0.0f;
					directionXZ.Normalize();

					// position is valid if the volume is not intersecting the track mesh
					if (!Physics.SphereCast(new Ray(position, directionXZ), radius + 4.0f, length))
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	protected virtual void OnInit()
	{
	}
	
	protected virtual bool ShouldActivate()
	{
		return false;
	}
	
	protected virtual void SpawnItem(Vector3 position, TrackChunkBehavior chunkBehavior)
	{
	}

	protected virtual float GetRandomPositionRadius()
	{
		return 0.0f;
	}

	protected virtual float GetRandomPositionLength()
	{
		return 0.0f;
	}
}
