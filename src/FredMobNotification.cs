/*
 * Refreshes the Mob Challenge notification by clearing and then scheduling it; scheduling reads
 * the shared StartupInfoManager.StartupInfo and acts only when it is present.
 */
using System;
using UnityEngine;

public class FredMobNotification
{
	private const string fredMobAlterBody = "There's a new Mob Challenge available!";
	
	public FredMobNotification()
	{
	}

	public static void VerifiyFredMobChallengeNotification()
	{
		clearFredMobChallengeNotification();
		scheduleFredMobChallengeNotification();
	}

	private static void clearFredMobChallengeNotification()
	{
	}

	private static void scheduleFredMobChallengeNotification()
	{
		if(StartupInfoManager.StartupInfo != null)
		{
			// A nextMobDate at or before the local current time only logs a warning; a null
			// StartupInfo skips both branches without logging.
			if(StartupInfoManager.StartupInfo.nextMobDate > System.DateTime.Now)
			{
			}
			else
			{
				Debug.LogWarning(string.Format("[NotificationManager] FredMobChallenge. The nextMobDate ({0}) is minor than now.", StartupInfoManager.StartupInfo.nextMobDate));
			}
		}
	}
}
