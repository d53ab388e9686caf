/*
 * How hard the run is from a given distance on: how well traps aim and how fast they reload, how
 * far the reaper may fall behind, and which weather levels may come.
 */
[System.Serializable]
public class DifficultyByDistance
{
	/// <summary>
	/// Metres from which this entry applies.
	/// </summary>
	public float distance;
	/// <summary>
	/// Aim of shooting traps in percent (100 hits where aimed).
	/// </summary>
	public float trapShootPrecision = 50f;
	public float trapShootReloadTime = 3f;
	public float maxReaperDistanceMultiplier = 1f;
	public int minWeatherLevel = 0;
	public int maxWeatherLevel = 0;

	public DifficultyByDistance()
	{
	}

	public DifficultyByDistance(float distance, float precision, float reloadTime, float reaperMultiplier, int minWeather, int maxWeather)
	{
		this.distance = distance;
		trapShootPrecision = precision;
		trapShootReloadTime = reloadTime;
		maxReaperDistanceMultiplier = reaperMultiplier;
		minWeatherLevel = minWeather;
		maxWeatherLevel = maxWeather;
	}
}
