// Stand-in for the Playnomics analytics plug-in for Android (Com.Playnomics.Android): nothing is
// sent anywhere; each call is written to the log and kept, as one line, in Logged.
using System.Collections.Generic;
using UnityEngine;

namespace Com.Playnomics.Android
{
	public class Playnomics
	{
		/// <summary>Every call made so far, oldest first, e.g. "userInfo sex=Male birthYear=1990 ...".</summary>
		public static readonly List<string> Logged = new List<string>();

		/// <summary>The player's profile: sex ("Male", "Female" or ""), year of birth (0 unknown) and where they live.</summary>
		public static void userInfo(string userId, string sex, int birthYear, string location)
		{
			Record("userInfo userId=" + userId + " sex=" + sex + " birthYear=" + birthYear + " location=" + location);
		}

		static void Record(string line)
		{
			Logged.Add(line);
			Debug.Log("Playnomics." + line);
		}
	}
}
