// Stand-in for the Flurry analytics plug-in for Android (FlurryAndroid): nothing is sent anywhere;
// each call is written to the log and kept, as one line, in Logged.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FlurryAndroid
{
	/// <summary>Every call made so far, oldest first, e.g. "logEvent MORE_GAMES {Value=x}".</summary>
	public static readonly List<string> Logged = new List<string>();

	public static void onStartSession(string apiKey, bool enableLogging, bool enableTestAds)
	{
		Record("onStartSession " + apiKey);
	}

	public static void onEndSession()
	{
		Record("onEndSession");
	}

	public static void logEvent(string eventName)
	{
		Record("logEvent " + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		StringBuilder sb = new StringBuilder("logEvent ").Append(eventName).Append(" {");
		bool first = true;
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> p in parameters)
			{
				if (!first) sb.Append(", ");
				sb.Append(p.Key).Append('=').Append(p.Value);
				first = false;
			}
		}
		Record(sb.Append('}').ToString());
	}

	static void Record(string line)
	{
		Logged.Add(line);
		Debug.Log("FlurryAndroid." + line);
	}
}
