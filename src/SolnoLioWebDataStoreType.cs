/*
 * Which cloud store keeps the player's GameData on a platform: none, iCloud, the game's backend
 * (GarvaRo) or Play Games' cloud save.
 */
public enum SolnoLioWebDataStoreType
{
	NONE,
	ICLOUD,
	GARVARO,
	GPGS
}
