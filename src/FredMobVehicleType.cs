/*
 * The vehicle a mob puts the rider on from the start of each life; NONE leaves the run without one.
 */
public enum FredMobVehicleType
{
	NONE,
	JETPACK,
	SNOWBALL,
	SNOWMOBILE,
	BIRD
}
