/*
 * The signed-in player's profile on a social network. Save keeps it in the player prefs and Load
 * reads it back, so the profile is known at the next start before any login.
 */
using System;
using System.Globalization;
using UnityEngine;

public class SocialUserData
{
	private const string PREFIX = "SocialUserData.";

	public string	Id			= string.Empty;
	public string	Name		= string.Empty;
	public string	Username	= string.Empty;
	/// <summary>
	/// "male", "female" or empty when unknown.
	/// </summary>
	public string	Gender		= string.Empty;
	/// <summary>
	/// DateTime.MinValue when unknown.
	/// </summary>
	public DateTime	Birthday	= DateTime.MinValue;
	public string	Email		= string.Empty;
	public string	Location	= string.Empty;
	public string	LocationId	= string.Empty;

	public void Save()
	{
		PlayerPrefs.SetString(PREFIX + "Id", Id ?? string.Empty);
		PlayerPrefs.SetString(PREFIX + "Name", Name ?? string.Empty);
		PlayerPrefs.SetString(PREFIX + "Username", Username ?? string.Empty);
		PlayerPrefs.SetString(PREFIX + "Gender", Gender ?? string.Empty);
		PlayerPrefs.SetString(PREFIX + "Birthday", Birthday.Ticks.ToString(CultureInfo.InvariantCulture));
		PlayerPrefs.SetString(PREFIX + "Email", Email ?? string.Empty);
		PlayerPrefs.SetString(PREFIX + "Location", Location ?? string.Empty);
		PlayerPrefs.SetString(PREFIX + "LocationId", LocationId ?? string.Empty);
	}

	public void Load()
	{
		Id			= PlayerPrefs.GetString(PREFIX + "Id", string.Empty);
		Name		= PlayerPrefs.GetString(PREFIX + "Name", string.Empty);
		Username	= PlayerPrefs.GetString(PREFIX + "Username", string.Empty);
		Gender		= PlayerPrefs.GetString(PREFIX + "Gender", string.Empty);
		Email		= PlayerPrefs.GetString(PREFIX + "Email", string.Empty);
		Location	= PlayerPrefs.GetString(PREFIX + "Location", string.Empty);
		LocationId	= PlayerPrefs.GetString(PREFIX + "LocationId", string.Empty);

		long ticks;
		if (long.TryParse(PlayerPrefs.GetString(PREFIX + "Birthday", string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)
			&& ticks >= DateTime.MinValue.Ticks && ticks <= DateTime.MaxValue.Ticks)
		{
			Birthday = new DateTime(ticks);
		}
		else
		{
			Birthday = DateTime.MinValue;
		}
	}
}
