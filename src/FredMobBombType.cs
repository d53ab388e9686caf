/*
 * Whether a mob straps a bomb to the rider: TIMED_BOMB_MISSION counts down while the mission's
 * requirements are not met and blows the rider up at zero.
 */
public enum FredMobBombType
{
	NONE,
	TIMED_BOMB_MISSION
}
