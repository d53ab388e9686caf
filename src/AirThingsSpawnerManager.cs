/*
 * Collects every AirThingsSpawner under this object, binds each one to the player avatar in
 * Initialize, and forwards Reset and per-frame updates to all of them.
 */
using UnityEngine;

public class AirThingsSpawnerManager : MonoBehaviorSingleton<AirThingsSpawnerManager>
{
	AirThingsSpawner[] spawners = null;
	PlayerAvatar player = null;

	protected override void Initialize()
	{
		spawners = GetComponentsInChildren<AirThingsSpawner>();
		player = CharHelper.GetAvatar();

		for (int i = 0, count = spawners.Length; i < count; i++)
		{
			spawners[i].Init(player);
		}
	}
	
	public void Reset()
	{
		for (int i = 0, count = spawners.Length; i < count; i++)
		{
			spawners[i].Reset();
		}
	}

	public void Update()
	{
		// Spawners read the hit info below the player, so updates pause while the chunk is
		// missing, while the game is paused, or inside a portal.
		if (PauseManager.Pause || player == null || player.physics.lastChunkBelowHitInfo.chunk == null || MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal)
		{
			return;
		}

		for (int i = 0, count = spawners.Length; i < count; i++)
		{
			spawners[i].UpdateSpawner();
		}
	}
}
