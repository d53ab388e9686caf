/*
 * The NPC a mob's mission counts, named as the game's NpcType values so that the name can be
 * handed to the mission as it is; NONE is a mission about no NPC.
 */
public enum FredMobMissionNpcType
{
	NONE,
	Eskimo,
	EskimoDouble,
	EskimoCarrier,
	Penguin
}
