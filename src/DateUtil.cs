/*
 * Dates as whole numbers: the seconds since 1970-01-01 UTC (Unix time), for the player prefs and
 * the server's data, and back to a local DateTime.
 */
using System;

public class DateUtil
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static int ConvertToInt32(DateTime date)
	{
		double seconds = (date.ToUniversalTime() - Epoch).TotalSeconds;
		if (seconds <= int.MinValue)
		{
			return int.MinValue;
		}
		if (seconds >= int.MaxValue)
		{
			return int.MaxValue;
		}
		return (int)seconds;
	}

	public static DateTime ConvertToDateTime(int seconds)
	{
		return Epoch.AddSeconds(seconds).ToLocalTime();
	}
}
