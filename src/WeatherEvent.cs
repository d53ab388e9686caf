/*
 * A game event whose name, typically one of the two weather constants, passes straight to the
 * GameEvent base.
 */
using UnityEngine;

public class WeatherEvent : GameEvent
{
	public const string STARTED_WEATHER = "startedWeather";
	public const string SURVIVED_WEATHER = "survivedWeather";

    public WeatherEvent(string name)
        : base(name)
    {
        
    }
}
