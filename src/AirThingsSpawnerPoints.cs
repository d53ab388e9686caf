/*
 * Active only in Normal mode while the player flies the bird vehicle, and supplies a fixed spawner
 * item id.
 */
using UnityEngine;

public class AirThingsSpawnerPoints : AirThingsSpawnerSpawner 
{
	protected override bool ShouldActivate()
	{
		return GameModeManager.GetMode() == GameMode.Normal && player.ActiveVehicleType == VehicleType.Bird;
	}
	
	protected override string GetSpawnerItemId()
	{
		return "pointsspawner";
	}
}
