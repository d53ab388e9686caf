/*
 * Spawns fuel items only during Mob missions whose current mob requires the jetpack, and attaches
 * each created item to the track chunk found ahead.
 */
using UnityEngine;

public class AirThingsSpawnerFuel : AirThingsSpawner 
{
	protected override bool ShouldActivate()
	{
		return (GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle == FredMobVehicleType.JETPACK);
	}
	
	protected override void SpawnItem(Vector3 position, TrackChunkBehavior chunkBehavior)
	{
		string itemName = "fuel";
		Item item = MonoBehaviorSingleton<ItemFactory>.Instance.CreateItem(
			itemName, 
			position, 
			Quaternion.identity,
			Vector3.one,
			false,
			(string)null,
			(ItemReferenceEditableTransform[])null,
			true,
			(RandomGenerator)null);
		
		// Unity object check: a failed creation is skipped instead of being added to the chunk.
		if (item)
		{
			chunkBehavior.AddItem(item);
		}
	}
}
