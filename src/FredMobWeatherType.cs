/*
 * The weather a mob runs under for the whole run; NONE leaves the weather to chance.
 */
public enum FredMobWeatherType
{
	NONE,
	METEOR,
	LIGHTNING,
	BLIZZARD
}
