/*
 * The notice of the daily offer, set up when the game gets the focus. It needs the startup info,
 * which brings the day's offer; until that has arrived the check answers false so the caller can
 * try again. As with the other local notifications of the game, no notification service is called
 * here; the notice is cleared and scheduled in name only.
 */
using UnityEngine;

public class DailyOfferNotification
{
	private const string dailyOfferAlertBody = "Today's offer is waiting for you!";

	/// <summary>
	/// False while the startup info has not arrived yet; true once the check was made.
	/// </summary>
	public static bool VerifyDailyOfferNotification()
	{
		if (!StartupInfoManager.IsStartupInfoAvailable())
		{
			return false;
		}

		clearDailyOfferNotification();
		scheduleDailyOfferNotification();
		return true;
	}

	private static void clearDailyOfferNotification()
	{
	}

	private static void scheduleDailyOfferNotification()
	{
		if (!MonoBehaviorSingletonCreate<SalesManager>.IsAvailable())
		{
			return;
		}

		DailyOfferInfo sale = MonoBehaviorSingletonCreate<SalesManager>.Instance.CurrentSale;
		if (sale != null && !sale.HasExpired())
		{
			Debug.Log(string.Format("[NotificationManager] DailyOffer. \"{0}\" for item {1}.", dailyOfferAlertBody, sale.itemId));
		}
	}
}
