// Stand-in for the Google+ sign-in plug-in for Android (GooglePlusAndroid): there is no Google+
// here. One local player ("local-player", "Player") signs in whenever asked and has no friends;
// the sign-in lasts for this run. Every call answers at once.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlusAndroid
{
	public const string PlayerId = "local-player";
	public const string PlayerName = "Player";

	static bool signedIn;

	public static bool isSignedIn()
	{
		return signedIn;
	}

	/// <summary>Signs the local player in; the answer is whether it worked (always).</summary>
	public static bool signIn()
	{
		signedIn = true;
		Debug.Log("GooglePlusAndroid.signIn: signed in as " + PlayerId);
		return true;
	}

	/// <summary>Signs out; the answer is whether it worked (always).</summary>
	public static bool signOut()
	{
		signedIn = false;
		Debug.Log("GooglePlusAndroid.signOut");
		return true;
	}

	/// <summary>
	/// The signed-in player's profile, null when nobody is signed in. Keys: id, displayName,
	/// nickname, gender, birthday (yyyy-MM-dd or ""), email, currentLocation, imageUrl; an unknown
	/// value is "".
	/// </summary>
	public static Dictionary<string, string> getCurrentPerson()
	{
		if (!signedIn) return null;
		Dictionary<string, string> person = new Dictionary<string, string>();
		person["id"] = PlayerId;
		person["displayName"] = PlayerName;
		person["nickname"] = "";
		person["gender"] = "";
		person["birthday"] = "";
		person["email"] = "";
		person["currentLocation"] = "";
		person["imageUrl"] = "";
		return person;
	}

	/// <summary>The people in the signed-in player's circles (same keys as getCurrentPerson): none; null when nobody is signed in.</summary>
	public static List<Dictionary<string, string>> getPeopleInCircles()
	{
		if (!signedIn) return null;
		return new List<Dictionary<string, string>>();
	}
}
