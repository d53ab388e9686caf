/*
 * Active only in Normal mode while the player rides the jetpack, and supplies a fixed spawner item
 * id.
 */
using UnityEngine;

public class AirThingsSpawnerCoins : AirThingsSpawnerSpawner 
{
	protected override bool ShouldActivate()
	{
		return (GameModeManager.GetMode() == GameMode.Normal && player.ActiveVehicleType == VehicleType.Jetpack);
	}
	
	protected override string GetSpawnerItemId()
	{
		return "skullyspawner";
	}
}	
