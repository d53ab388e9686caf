/*
 * Refreshes the Mob Challenge prize notification by clearing and then scheduling it; the clear
 * step is public, so other code can call it on its own.
 */
using UnityEngine;

public class FredMobPrizeNotification
{
	private const string fredMobAlterBody = "Come back and collect your Challenge Reward!";
	
	public FredMobPrizeNotification()
	{
	}

	public static void VerifiyFredMobChallengePrizeNotification()
	{
		ClearFredMobChallengePrizeNotification();
		scheduleFredMobChallengePrizeNotification();
	}

	public static void ClearFredMobChallengePrizeNotification()
	{
	}

	private static void scheduleFredMobChallengePrizeNotification()
	{
		// StartupInfo and its mobCurrent must both be present; if either is null, the else branch
		// logs a warning.
		if (StartupInfoManager.StartupInfo != null && StartupInfoManager.StartupInfo.mobCurrent != null)
		{
			// Only a challenge with time still left, meaning positive remaining seconds, goes on.
			if (StartupInfoManager.StartupInfo.mobCurrent.RemainingTime.TotalSeconds > 0)
			{
			}
		}
		else
		{
			Debug.LogWarning(string.Format("[NotificationManager] FredMobChallengePrize. StartupInfo.Instance is null."));
		}
	}
}
