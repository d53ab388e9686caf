/*
 * Spawns one random power-up at the start of the newest track chunk whenever a timer or distance
 * condition is met, and keeps the prefab paths and selected skins that vehicle power-ups use to
 * build their display model. Update runs each frame and skips while paused, in modes without
 * vehicles, inside portals, during mob missions that require a vehicle and in tutorials; otherwise
 * it asks AddPowerUp to place an item. Initialize must create the two dictionaries before Reset
 * writes into them, and Reset also restarts the timer and the distance baseline.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpManager : MonoBehaviorSingleton<PowerUpManager>
{
	public float minTimeBetweenPowerups;
	public float maxTimeBetweenPowerups;
	
	public float minDistanceBetweenPowerups;
	public float maxDistanceBetweenPowerups;
	
	private float nextPowerUpTime;
	/// <summary>
	/// Absolute track distance of the chunk that got the last power-up; the distance rules measure
	/// from here.
	/// </summary>
	private float lastPowerUpDistance;
	
	/// <summary>
	/// Chunk that already received a power-up, so each chunk gets at most one.
	/// </summary>
	private TrackChunkBehavior lastPowerUpTrackChunkBehavior;
	
	private Dictionary<VehicleType, string> vehiclePowerupPaths;
	private Dictionary<VehicleType, Texture> vehiclePowerupSkins;
	
	protected override void Initialize ()
	{
		vehiclePowerupPaths = new Dictionary<VehicleType, string>();
		vehiclePowerupSkins = new Dictionary<VehicleType, Texture>();
		Reset();
	}
		
	public void Update ()
	{
		if(PauseManager.Pause || GameModeManager.AllowVehicles() == false) return;
		
		if(TrackManager.Instance.CurrentPath.GetLastChunkBehavior() == null) return;
		if(TrackManager.Instance.InsidePortal) return;
		
		if(GameModeManager.GetMode() == GameMode.Mob && MobMissionManager.Instance.CurrentMob.Requirements.Vehicle != FredMobVehicleType.NONE) return;
		
		//Don't power in the tutorials, in order not to mess the tut's spawning system
		if(TrackManager.Instance.TutorialActive) 
		{
			// Moving the baseline along during tutorials keeps the max-distance rule from firing
			// as soon as the tutorial ends.
			lastPowerUpDistance = TrackManager.Instance.CurrentPath.GetLastChunkBehavior().chunk.absoluteDistance;
			return;
		}
		
	    float distance = TrackManager.Instance.CurrentPath.GetLastChunkBehavior().chunk.absoluteDistance;
		nextPowerUpTime -= Time.deltaTime;
		
		if(lastPowerUpTrackChunkBehavior != TrackManager.Instance.CurrentPath.GetLastChunkBehavior())
		{
			// Example for the max-distance case: lastPowerUpDistance 1000 and
			// maxDistanceBetweenPowerups 500 give a spawn once the newest chunk starts past 1500,
			// whatever the timer says.
			if(	(nextPowerUpTime < 0.0f && distance > lastPowerUpDistance + minDistanceBetweenPowerups) ||
				distance > lastPowerUpDistance + maxDistanceBetweenPowerups)
			{
				// State only advances on true, so a rejected pick is retried on the next frame
				// with a new random item on the same chunk.
				if(AddPowerUp () == true)
				{
					lastPowerUpTrackChunkBehavior = TrackManager.Instance.CurrentPath.GetLastChunkBehavior();
					nextPowerUpTime = Random.Range(minTimeBetweenPowerups, maxTimeBetweenPowerups);
					lastPowerUpDistance = distance;
				}
			}
		}
	}
	
	private bool AddPowerUp ()
	{
		Vector3 position;
		Quaternion rotation;
		TrackChunkBehavior chunkBehavior;
	
	    if (GetValidRandomPowerUpPosition(out position, out rotation, out chunkBehavior) == true)
	    {
			// Picks a random power-up prefab and uses its itemId as the factory key.
			string key =  ItemFactory.Instance.powerups[Random.Range(0, ItemFactory.Instance.powerups.Length)].GetComponent<PowerUp>().itemId;
			if((DefaultTrackGenerator.Instance.ActiveLocation == LocationType.IcyCaves || chunkBehavior.chunk.sidewallMeshGenerator.hasCeiling) && key == "powerupBird")
			{
				// Bird power-ups are not spawned in Icy Caves nor in a roofed chunk; returning false
				// leaves the timer, baseline and last chunk untouched.
				return false;
			}	
			
			PowerUp newPowerUp = (PowerUp)ItemFactory.Instance.CreateItem(key,
																		position,
																		rotation,
																		Vector3.one,
																		false,
																		null,
																		null,
																		true,
																		null);
			if(newPowerUp)
			{
                chunkBehavior.AddGameObject(newPowerUp.gameObject);
			}
		}
		// Update treats true as a completed spawn, even when no position was found or the factory
		// returned null.
		return true;
	}
	
	/// <summary>
	/// Always yields the start pose of the newest chunk through the out parameters; returns false
	/// only when there is no chunk.
	/// </summary>
	private bool GetValidRandomPowerUpPosition(out Vector3 position, out Quaternion rotation, out TrackChunkBehavior chunkBehavior)
	{		
		position = Vector3.zero;
		rotation = Quaternion.identity;
		chunkBehavior = null;
								
		chunkBehavior = TrackManager.Instance.CurrentPath.GetLastChunkBehavior();
		if (chunkBehavior != null)
		{
			TrackChunk currChunk = chunkBehavior.chunk;
			TrackManager.Instance.GetStartPosition(currChunk, out position, out rotation);
			return true;
		}
		
		return false;
	}
	
	public string GetVehiclePath(VehicleType type)
	{
		// Returns null for any type that Reset does not register, such as VehicleType.None.
		if(vehiclePowerupPaths.ContainsKey(type))
		{
			return vehiclePowerupPaths[type];
		}
		return null;
	}
	
	public Texture GetVehicleSkin(VehicleType type)
	{
		if(vehiclePowerupSkins.ContainsKey(type))
		{
			return vehiclePowerupSkins[type];
		}
		return null;
	}
	
	/// <summary>
	/// Re-reads the selected accessory skins on every call, so a skin chosen since the last Reset
	/// is shown on newly built power-ups.
	/// </summary>
	public void Reset()
	{
		nextPowerUpTime = Random.Range(minTimeBetweenPowerups, maxTimeBetweenPowerups);
		lastPowerUpDistance = 0;
		
		lastPowerUpTrackChunkBehavior = null;
		
		vehiclePowerupPaths[VehicleType.Jetpack] = VehicleFactory.Instance.GetVehiclePath(VehicleType.Jetpack);
		vehiclePowerupPaths[VehicleType.Snowmobile] = VehicleFactory.Instance.GetVehiclePath(VehicleType.Snowmobile);
		vehiclePowerupPaths[VehicleType.Snowball] = VehicleFactory.Instance.GetVehiclePath(VehicleType.Snowball);
		vehiclePowerupPaths[VehicleType.Bird] = VehicleFactory.Instance.GetVehiclePath(VehicleType.Bird);
		
		vehiclePowerupSkins[VehicleType.Jetpack] = AccessoryManager.Instance.GetSelectedAccessorySkinTexture(VehicleFactory.GetVehicleAccesoryType(VehicleType.Jetpack));
		vehiclePowerupSkins[VehicleType.Snowmobile] = AccessoryManager.Instance.GetSelectedAccessorySkinTexture(VehicleFactory.GetVehicleAccesoryType(VehicleType.Snowmobile));
		vehiclePowerupSkins[VehicleType.Snowball] = AccessoryManager.Instance.GetSelectedAccessorySkinTexture(VehicleFactory.GetVehicleAccesoryType(VehicleType.Snowball));
		vehiclePowerupSkins[VehicleType.Bird] = AccessoryManager.Instance.GetSelectedAccessorySkinTexture(VehicleFactory.GetVehicleAccesoryType(VehicleType.Bird));
	}
}
