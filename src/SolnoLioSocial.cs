/*
 * The game's Facebook link, made on first use and kept across scene loads: login and wall posts go
 * to the Facebook plug-in and their results come back as static events (fbLoginDidSucceedEvent or
 * fbLoginDidFailEvent, fbRequestSucceededEvent or fbRequestFailedEvent). The plug-in exists only
 * on the phones (Android and iOS); elsewhere IsSocialApiAvailable is false and every request fails.
 */
using System;
using UnityEngine;

public class SolnoLioSocial : MonoBehaviorSingletonCreate<SolnoLioSocial>
{
	public static event Action			fbLoginDidSucceedEvent;
	public static event Action<string>	fbLoginDidFailEvent;
	public static event Action			fbRequestSucceededEvent;
	public static event Action<string>	fbRequestFailedEvent;

	protected override void Initialize()
	{
		DontDestroyOnLoad(this);
	}

	public bool IsSocialApiAvailable()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public bool IsFacebookLoggedIn()
	{
		return IsSocialApiAvailable() && FacebookAndroid.isSessionValid();
	}

	public void LoginFacebook()
	{
		if (!IsSocialApiAvailable())
		{
			if (fbLoginDidFailEvent != null) fbLoginDidFailEvent("Facebook not available");
		}
		else if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			if (fbLoginDidFailEvent != null) fbLoginDidFailEvent("No internet connection...");
		}
		else if (FacebookAndroid.login())
		{
			if (fbLoginDidSucceedEvent != null) fbLoginDidSucceedEvent();
		}
		else if (fbLoginDidFailEvent != null)
		{
			fbLoginDidFailEvent("Facebook login failed");
		}
	}

	/// <summary>
	/// Posts a story on the player's wall: the message, a link with its name, caption and
	/// description, and a picture. Needs a Facebook login.
	/// </summary>
	public void PostFacebookMessage(string message, string name, string caption, string description, string picture, string link)
	{
		if (!IsFacebookLoggedIn())
		{
			if (fbRequestFailedEvent != null) fbRequestFailedEvent("Facebook not logged in");
		}
		else if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			if (fbRequestFailedEvent != null) fbRequestFailedEvent("No internet connection...");
		}
		else if (FacebookAndroid.postFeed(message, name, caption, description, picture, link))
		{
			if (fbRequestSucceededEvent != null) fbRequestSucceededEvent();
		}
		else if (fbRequestFailedEvent != null)
		{
			fbRequestFailedEvent("Facebook post failed");
		}
	}
}
