/*
 * The local user of the Play Games social platform (SocialAndroid). Whether the user is signed in
 * is the plug-in's own answer, so a sign-in made elsewhere counts too. Authenticate starts a
 * Play Games sign-in and answers through the callback; on success it reads the player's profile,
 * makes the player's id and name the game's (GamePlayer) and sets the LoginGPGS pref, which
 * SocialAndroid's Logout clears. onSignOff forgets the profile.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPSUser : ILocalUser
{
	private GPGPlayerInfo	info		= null;
	private SocialUserData	userData	= null;
	private Action<bool>	onAuthenticate	= null;

	public void Authenticate(Action<bool> callback)
	{
		onAuthenticate = callback;

		// Handlers are attached before the call, because the plug-in may answer before it returns.
		GPGManager.authenticationSucceededEvent	+= OnAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent	+= OnAuthenticationFailed;
		PlayGameServices.authenticate();
	}

	/// <summary>
	/// Play Games gives no friends list; the friends come from the leaderboard (SocialFriendsManager).
	/// </summary>
	public void LoadFriends(Action<bool> callback)
	{
		if (callback != null) callback(authenticated);
	}

	public IUserProfile[] friends	{ get { return new IUserProfile[0]; } }
	public bool authenticated		{ get { return PlayGameServices.isSignedIn(); } }
	public bool underage			{ get { return false; } }

	public string userName	{ get { GPGPlayerInfo i = Info(); return i != null ? i.name : string.Empty; } }
	public string id		{ get { GPGPlayerInfo i = Info(); return i != null ? i.playerId : string.Empty; } }
	public bool isFriend	{ get { return false; } }
	public UserState state	{ get { return authenticated ? UserState.Online : UserState.Offline; } }
	public Texture2D image	{ get { return null; } }

	/// <summary>
	/// The address of the player's picture, empty when signed out or when the player has none.
	/// </summary>
	public string avatarUrl	{ get { GPGPlayerInfo i = Info(); return (i != null && i.avatarUrl != null) ? i.avatarUrl : string.Empty; } }

	/// <summary>
	/// The player's profile as social user data, null while signed out.
	/// </summary>
	public SocialUserData UserData
	{
		get
		{
			GPGPlayerInfo i = Info();
			if (i == null)
			{
				return null;
			}
			if (userData == null || userData.Id != i.playerId)
			{
				userData			= new SocialUserData();
				userData.Id			= i.playerId ?? string.Empty;
				userData.Name		= i.name ?? string.Empty;
				userData.Username	= i.name ?? string.Empty;
			}
			return userData;
		}
	}

	public void onSignOff()
	{
		info		= null;
		userData	= null;
	}

	/// <summary>
	/// The profile of the signed-in player, read from the plug-in once per sign-in.
	/// </summary>
	private GPGPlayerInfo Info()
	{
		if (!authenticated)
		{
			info = null;
			userData = null;
		}
		else if (info == null)
		{
			info = PlayGameServices.getLocalPlayerInfo();
		}
		return info;
	}

	private void OnAuthenticationSucceeded(string playerId)
	{
		GPGManager.authenticationSucceededEvent	-= OnAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent	-= OnAuthenticationFailed;

		// A new sign-in may be another player, so the profile is read again.
		info = null;
		userData = null;
		GPGPlayerInfo i = Info();
		if (i == null)
		{
			Finish(false);
			return;
		}

		// The leaderboards and versus matches know the player by this id and name.
		GamePlayer.PlayerId			= i.playerId;
		GamePlayer.PlayerName		= i.name;
		GamePlayer.FacebookPlayerId	= i.playerId;
		PlayerPrefsWrapper.SetInt("LoginGPGS", 1);

		Finish(true);
	}

	private void OnAuthenticationFailed(string error)
	{
		GPGManager.authenticationSucceededEvent	-= OnAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent	-= OnAuthenticationFailed;

		Debug.Log("GPSUser. Sign-in failed: " + error);
		Finish(false);
	}

	private void Finish(bool res)
	{
		Action<bool> callback = onAuthenticate;
		onAuthenticate = null;
		if (callback != null) callback(res);
	}
}
