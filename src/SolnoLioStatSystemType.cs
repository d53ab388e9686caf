/*
 * Which system receives the player's stats (sessions, purchases, player info) on a platform: none
 * or the game's backend (GarvaRo).
 */
public enum SolnoLioStatSystemType
{
	NONE,
	GARVARO
}
