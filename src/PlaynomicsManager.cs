/*
 * The game's side of the Playnomics analytics plug-in: sends the signed-in player's social profile
 * (sex, year of birth, location) as the player's user info.
 */
using System;
using Com.Playnomics.Android;

public class PlaynomicsManager
{
	public static void SendUserInfo(SocialUserData userData)
	{
		if (userData == null)
		{
			return;
		}

		string sex = string.Empty;
		string gender = (userData.Gender ?? string.Empty).ToLower();
		if (gender == "male")
		{
			sex = "Male";
		}
		else if (gender == "female")
		{
			sex = "Female";
		}

		int birthYear = userData.Birthday == DateTime.MinValue ? 0 : userData.Birthday.Year;
		Playnomics.userInfo(userData.Id ?? string.Empty, sex, birthYear, userData.Location ?? string.Empty);
	}
}
