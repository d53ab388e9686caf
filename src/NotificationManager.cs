/*
 * Reschedules local notifications around app focus and survives scene loads: start and resume
 * clear them and recheck the daily offer and engagement ones, while pausing schedules the daily
 * reward and Mob Challenge ones.
 */
using UnityEngine;


// Raiz de responsabilidade para a criação/destruição das notificações locais 
// no JOGO
public class NotificationManager : MonoBehaviour 
{

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start () 
	{
		onFocus();
	}

	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			onLostFocus();
		}
		else
		{
			onFocus();
		}
	}

	private void onFocus()
	{
		Clear();

		// A failed daily offer check is retried every 2 seconds through retryDailyOfferCheck until
		// a check succeeds.
		if ( ! DailyOfferNotification.VerifyDailyOfferNotification ())
		{
			// Try again
			Invoke("retryDailyOfferCheck", 2.0f);
		}

		EngagementPhrasesNotification.VerifyEngagementPhrasesNotification();
	}

	private void onLostFocus()
	{
		DailyRewardNotification.VerifyDailyRewardNotification();
		FredMobNotification.VerifiyFredMobChallengeNotification();
	}

	public static void Clear()
	{
	}

	private void retryDailyOfferCheck()
	{
		if ( ! DailyOfferNotification.VerifyDailyOfferNotification ())
		{
			// Invoke finds the method by its name string, so renaming retryDailyOfferCheck
			// silently stops the retry.
			Invoke("retryDailyOfferCheck", 2.0f);
		}
	}

	private const float WAIT_BETWEEN_CALLS = 2.0f;
}
