// Stand-in for the Facebook plug-in for Android (FacebookAndroid): there is no Facebook here. One
// local player ("local-player") logs in whenever asked and has no friends; the login lasts for this
// run. A post is written to the log and kept in Posts. Every call answers at once.
using System.Collections.Generic;
using UnityEngine;

public class FacebookAndroid
{
	public const string PlayerId = "local-player";

	/// <summary>Every post made so far, oldest first: "message | name | caption | description | picture | link".</summary>
	public static readonly List<string> Posts = new List<string>();

	static bool sessionValid;

	public static bool isSessionValid()
	{
		return sessionValid;
	}

	/// <summary>Logs the local player in; the answer is whether it worked (always).</summary>
	public static bool login()
	{
		sessionValid = true;
		Debug.Log("FacebookAndroid.login: logged in as " + PlayerId);
		return true;
	}

	/// <summary>Posts a story with a link on the player's wall; the answer is whether it worked (only while logged in).</summary>
	public static bool postFeed(string message, string name, string caption, string description, string picture, string link)
	{
		if (!sessionValid)
		{
			Debug.Log("FacebookAndroid.post: not logged in");
			return false;
		}
		string post = message + " | " + name + " | " + caption + " | " + description + " | " + picture + " | " + link;
		Posts.Add(post);
		Debug.Log("FacebookAndroid.post: " + post);
		return true;
	}
}
