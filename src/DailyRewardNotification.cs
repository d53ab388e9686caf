/*
 * The reminder of the daily reward, set up when the game loses the focus: the next reward can be
 * collected from the start of the day after the last one. As with the other local notifications
 * of the game, no notification service is called here; the reminder is worked out, cleared and
 * scheduled in name only.
 */
using System;
using UnityEngine;

public class DailyRewardNotification
{
	private const string dailyRewardAlertBody = "Your daily reward is waiting for you!";

	public static void VerifyDailyRewardNotification()
	{
		clearDailyRewardNotification();
		scheduleDailyRewardNotification();
	}

	private static void clearDailyRewardNotification()
	{
	}

	private static void scheduleDailyRewardNotification()
	{
		// The reward is given only to a signed-in player whose data is loaded.
		if (PlayerAccount.GameData == null || !Social.localUser.authenticated)
		{
			return;
		}

		DateTime lastReward = PlayerAccount.GameData.LastDailyReward;
		DateTime fireDate = (lastReward == DateTime.MinValue ? DateTime.Now.Date : lastReward.Date).AddDays(1);

		if (fireDate <= DateTime.Now)
		{
			// Already collectable: the player gets it on the next start, no reminder is due.
			return;
		}

		Debug.Log(string.Format("[NotificationManager] DailyReward. \"{0}\" due at {1}.", dailyRewardAlertBody, fireDate));
	}
}
