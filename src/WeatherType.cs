/*
 * The kinds of weather a run can have.
 */
public enum WeatherType
{
	None,
	Blizzard,
	Lightning,
	Meteor
}
