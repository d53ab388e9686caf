/*
 * The game's side of the Google+ plug-in: each request is handed to the plug-in and its answer is
 * raised as a static event, a failure with the error's text. The profile and the friends come as
 * SocialUserData and SocialUserFriend, so this class sits with the game and not with the plug-in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class GooglePlusManager
{
	public static event Action				loginDidSucceedEvent;
	public static event Action<string>		loginDidFailEvent;
	public static event Action				logoutDidSucceedEvent;
	public static event Action<string>		logoutDidFailEvent;
	public static event Action<SocialUserData>		requestUserDataSucceededEvent;
	public static event Action<SocialUserFriend[]>	requestUserFriendsSucceededEvent;
	/// <summary>
	/// Shared by the profile and the friends requests.
	/// </summary>
	public static event Action<string>		requestFailedEvent;

	public static bool IsLoggedIn()
	{
		return GooglePlusAndroid.isSignedIn();
	}

	public static void Login()
	{
		if (GooglePlusAndroid.signIn())
		{
			if (loginDidSucceedEvent != null) loginDidSucceedEvent();
		}
		else if (loginDidFailEvent != null)
		{
			loginDidFailEvent("Google Plus login failed");
		}
	}

	public static void Logout()
	{
		if (GooglePlusAndroid.signOut())
		{
			if (logoutDidSucceedEvent != null) logoutDidSucceedEvent();
		}
		else if (logoutDidFailEvent != null)
		{
			logoutDidFailEvent("Google Plus logout failed");
		}
	}

	public static void RetrieveUserInfo()
	{
		Dictionary<string, string> person = GooglePlusAndroid.getCurrentPerson();
		if (person == null)
		{
			if (requestFailedEvent != null) requestFailedEvent("Google Plus not logged in");
			return;
		}

		SocialUserData data = new SocialUserData();
		data.Id			= Field(person, "id");
		data.Name		= Field(person, "displayName");
		data.Username	= Field(person, "nickname");
		data.Gender		= Field(person, "gender");
		data.Email		= Field(person, "email");
		data.Location	= Field(person, "currentLocation");
		data.LocationId	= string.Empty;

		DateTime birthday;
		if (DateTime.TryParseExact(Field(person, "birthday"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday))
		{
			data.Birthday = birthday;
		}

		if (requestUserDataSucceededEvent != null) requestUserDataSucceededEvent(data);
	}

	public static void RetrieveFriendsInfo()
	{
		List<Dictionary<string, string>> people = GooglePlusAndroid.getPeopleInCircles();
		if (people == null)
		{
			if (requestFailedEvent != null) requestFailedEvent("Google Plus not logged in");
			return;
		}

		SocialUserFriend[] friends = new SocialUserFriend[people.Count];
		for (int i = 0; i < people.Count; i++)
		{
			friends[i] = new SocialUserFriend();
			friends[i].Id		= Field(people[i], "id");
			friends[i].Name		= Field(people[i], "displayName");
			friends[i].Picture	= Field(people[i], "imageUrl");
		}

		if (requestUserFriendsSucceededEvent != null) requestUserFriendsSucceededEvent(friends);
	}

	private static string Field(Dictionary<string, string> person, string key)
	{
		string value;
		return (person.TryGetValue(key, out value) && value != null) ? value : string.Empty;
	}
}
