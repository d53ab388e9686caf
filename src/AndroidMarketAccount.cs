/*
 * The name of the player's account on the device, which names the player's data on the game's
 * backend (the web data store and the startup query). The device's account is the one the social
 * platform signs in, so it is the local user's id; null while there is none.
 */
using UnityEngine;

public class AndroidMarketAccount
{
	public static string GetUserName()
	{
		if (Social.localUser == null || string.IsNullOrEmpty(Social.localUser.id))
		{
			return null;
		}
		return Social.localUser.id;
	}
}
