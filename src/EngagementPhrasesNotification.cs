/*
 * Refreshes the engagement-phrase notification: the public verify method runs the clear step
 * before the schedule step on each call.
 */
using UnityEngine;

public class EngagementPhrasesNotification
{
	private const int minDayCount = 3;
	private const int maxDayCount = 6;

	public EngagementPhrasesNotification()
	{
	}

	public static void VerifyEngagementPhrasesNotification()
	{
		clearEngagementPhrasesNotifications();
		scheduleEngagementPhrasesNotification();
	}

	private static void clearEngagementPhrasesNotifications()
	{
	}

	private static void scheduleEngagementPhrasesNotification() {}
}
