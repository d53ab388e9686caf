// Stand-in for the Google+ sign-in plug-in for Android (GooglePlusAndroid): there is no Google+
// here. One local player ("local-player", "Player") signs in whenever asked; the sign-in lasts for
// this run. Every call answers at once. The people in the player's circles are read from the file
// people.txt of the device's data folder (Application.persistentDataPath), one person a line:
// "id<TAB>displayName"; without the file the player has none.
using System.Collections.Generic;
using System.IO;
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

	/// <summary>The people in the signed-in player's circles (same keys as getCurrentPerson); null when nobody is signed in.</summary>
	public static List<Dictionary<string, string>> getPeopleInCircles()
	{
		if (!signedIn) return null;
		return People();
	}

	/// <summary>The people of the data folder's people.txt (id, displayName; the other keys ""), also the Play Games stand-in's social circle.</summary>
	public static List<Dictionary<string, string>> People()
	{
		List<Dictionary<string, string>> people = new List<Dictionary<string, string>>();
		string path = Path.Combine(Application.persistentDataPath, "people.txt");
		if (!File.Exists(path)) return people;
		foreach (string line in File.ReadAllLines(path))
		{
			string[] f = line.Split('\t');
			if (f.Length < 2 || f[0].Length == 0) continue;
			Dictionary<string, string> person = new Dictionary<string, string>();
			foreach (string key in new[] { "nickname", "gender", "birthday", "email", "currentLocation", "imageUrl" }) person[key] = "";
			person["id"] = f[0];
			person["displayName"] = f[1];
			people.Add(person);
		}
		return people;
	}
}
