/*
 * Who the player is on the leaderboards and in versus matches: the id and name of the signed-in
 * social account, and the id the friends' games know the player by. Each value is kept in the
 * player prefs, so it is known at the next start before any login; empty until a login sets it.
 */
using UnityEngine;

public class GamePlayer
{
	private const string PLAYER_ID_KEY			= "GamePlayer.PlayerId";
	private const string PLAYER_NAME_KEY		= "GamePlayer.PlayerName";
	private const string FACEBOOK_PLAYER_ID_KEY	= "GamePlayer.FacebookPlayerId";

	public static string PlayerId
	{
		get { return PlayerPrefs.GetString(PLAYER_ID_KEY, string.Empty); }
		set { PlayerPrefs.SetString(PLAYER_ID_KEY, value ?? string.Empty); }
	}

	public static string PlayerName
	{
		get { return PlayerPrefs.GetString(PLAYER_NAME_KEY, string.Empty); }
		set { PlayerPrefs.SetString(PLAYER_NAME_KEY, value ?? string.Empty); }
	}

	public static string FacebookPlayerId
	{
		get { return PlayerPrefs.GetString(FACEBOOK_PLAYER_ID_KEY, string.Empty); }
		set { PlayerPrefs.SetString(FACEBOOK_PLAYER_ID_KEY, value ?? string.Empty); }
	}
}
