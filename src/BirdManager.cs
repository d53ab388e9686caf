/*
 * Spawns a bird vehicle near the player at random intervals while no bird exists. Update counts
 * the timer down only when every gameplay guard passes and no bird is alive. AddBird then asks
 * GetValidRandomBirdPosition for a spot beside the track and has VehicleFactory build the bird.
 * Reset discards a bird the avatar is not riding and restarts the countdown.
 */
using System;
using UnityEngine;

public class BirdManager : MonoBehaviorSingleton<BirdManager>
{
	/// <summary>
	/// Seconds left before the next spawn attempt; each new delay is drawn between
	/// minTimeBetweenBirds and maxTimeBetweenBirds.
	/// </summary>
	private float nextBirdTimer;
	private VehicleBird bird;
	
	public float minTimeBetweenBirds = 3.0f;
	public float maxTimeBetweenBirds = 7.0f;
	
	protected override void Initialize()
	{
		nextBirdTimer = UnityEngine.Random.Range(minTimeBetweenBirds, maxTimeBetweenBirds);
	}
	
	public void Update()
	{
		if (PauseManager.Pause) return;
		if (!GameModeManager.AllowFlyingBirds()) return;
		if (GameModeManager.GetMode() == GameMode.Mob && (int)MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle != 0) return;
		if (MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal) return;
		if(MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive) return;
		if (DefaultTrackGenerator.Instance.ActiveLocation == LocationType.IcyCaves) return;
		if (CharHelper.GetAvatarState() == ActionCode.USING_BIRD) return;

		// Unity's bool test is false for both null and destroyed objects, so the countdown resumes
		// once the spawned bird has been destroyed.
		if (!bird)
		{
			nextBirdTimer -= Time.deltaTime;
			
			if (nextBirdTimer < 0)
			{
				AddBird();
				
				// The delay is redrawn even when AddBird found no position, so a failed attempt
				// waits a full new interval, 3 to 7 seconds with the defaults.
				nextBirdTimer = UnityEngine.Random.Range(minTimeBetweenBirds, maxTimeBetweenBirds);
			}
		}
	}
	
	public void Reset()
	{
		if (bird != null)
		{
			// A bird the avatar is riding is left in the scene; only the reference is dropped.
			if (bird && !bird.IsOnAvatar)
			{
				Destroy (bird.gameObject);
			}
			
			bird = null;
		}
		
		nextBirdTimer = UnityEngine.Random.Range(minTimeBetweenBirds, maxTimeBetweenBirds);
	}
	
	private void AddBird()
	{
		Vector3 birdPosition;
		Quaternion birdRotation;
		if (GetValidRandomBirdPosition(out birdPosition, out birdRotation))
		{
			bird = MonoBehaviorSingleton<VehicleFactory>.Instance.CreateVehicle(VehicleType.Bird, birdPosition, birdRotation) as VehicleBird;
		}
	}

	private bool GetValidRandomBirdPosition(out Vector3 position, out Quaternion rotation)
	{
		position = Vector3.zero;
		rotation = Quaternion.identity;

		PlayerAvatar avatar = CharHelper.GetAvatar();
		// No avatar, a missing chunk below it, or a chunk with a ceiling all give false, and
		// AddBird then creates nothing.
		if(!avatar) return false;

		TrackChunkHitInfo hit = avatar.physics.lastChunkBelowHitInfo;
		if (hit.chunk != null && !hit.chunk.sidewallMeshGenerator.hasCeiling)
		{
			rotation = hit.waypoint.rotation;
			
			// With no right wall the bird goes 15 units along the waypoint tangent; with no left
			// wall, 15 units against it.
			if (!hit.chunk.sidewallMeshGenerator.hasRightWall)
			{
				position = hit.waypoint.position + hit.waypoint.tangent * 15f;
				return true;
			}
			else if (!hit.chunk.sidewallMeshGenerator.hasLeftWall)
			{
				position = hit.waypoint.position - hit.waypoint.tangent * 15f;
				return true;
			}
			else if (!hit.chunk.sidewallMeshGenerator.hasCeiling)
			{
				position = hit.waypoint.position;
				return true;
			}
		}

		return false;
	}
}
