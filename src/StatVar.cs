/*
 * The stat events the game logs through StatsManager; the name is the event's name.
 */
public enum StatVar
{
	MORE_GAMES
}
