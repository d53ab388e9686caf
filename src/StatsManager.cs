/*
 * The game's entry to its analytics: each stat event goes to the stats service (Flurry), made at
 * the first event, with its value as the event's one parameter.
 */
public class StatsManager
{
	/// <summary>
	/// The name of the parameter that carries an event's value.
	/// </summary>
	public const string VALUE_PARAM = "Value";

	private static iStatsService service;

	public static void LogEvent(StatVar stat, string value)
	{
		if (service == null)
		{
			service = new StatsFlurry();
		}
		service.LogEvent(stat.ToString(), VALUE_PARAM, value ?? string.Empty);
	}
}
