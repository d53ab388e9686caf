// Stand-in for the Tapjoy plug-in (TapjoyPlugin): an offer wall with nothing to offer and no ads.
// Connecting works while the engine reports a network (Application.internetReachability); the
// player's balance of tap points stays 0, so reading it answers 0, spending more than 0 fails and
// awarding fails. The offer wall opens and, having no offers, closes again; a full-screen ad or a
// display ad is never available. Completed actions and the user id are kept (ActionsCompleted,
// UserId). Every call answers at once, on the caller's thread, through the static events.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 67 // events of ads and earnings that an empty wall never raises

public class TapjoyPlugin
{
	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	/// <summary>Balance read: the player's tap points.</summary>
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	/// <summary>Points spent: the balance left.</summary>
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action awardTapPointsSucceeded;
	public static event Action awardTapPointsFailed;
	/// <summary>Points earned on the wall: how many. Never raised, as the wall offers nothing.</summary>
	public static event Action<int> tapPointsEarned;
	public static event Action getFullScreenAdSucceeded;
	public static event Action getFullScreenAdFailed;
	public static event Action getDailyRewardAdSucceeded;
	public static event Action getDailyRewardAdFailed;
	public static event Action getDisplayAdSucceeded;
	public static event Action getDisplayAdFailed;
	public static event Action videoAdStarted;
	public static event Action videoAdFailed;
	public static event Action videoAdCompleted;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;

	/// <summary>Every action id reported complete so far, oldest first.</summary>
	public static readonly List<string> ActionsCompleted = new List<string>();

	/// <summary>The user id last set, or null.</summary>
	public static string UserId { get; private set; }

	/// <summary>Whether the last connect worked.</summary>
	public static bool IsConnected { get; private set; }

	// The balance of the player; nothing on the wall can raise it.
	const int tapPoints = 0;

	public static void RequestTapjoyConnect(string appID, string secretKey)
	{
		IsConnected = Application.internetReachability != NetworkReachability.NotReachable;
		if (IsConnected)
		{
			Debug.Log("TapjoyPlugin.connect: connected");
			if (connectCallSucceeded != null) connectCallSucceeded();
		}
		else
		{
			Debug.Log("TapjoyPlugin.connect: no network");
			if (connectCallFailed != null) connectCallFailed();
		}
	}

	/// <summary>Reports a pay-per-action action as done; it is only recorded.</summary>
	public static void ActionComplete(string actionID)
	{
		ActionsCompleted.Add(actionID);
		Debug.Log("TapjoyPlugin.actionComplete: " + actionID);
	}

	public static void SetUserID(string userID)
	{
		UserId = userID;
	}

	/// <summary>Opens the offer wall, which has no offers and is closed again at once.</summary>
	public static void ShowOffers()
	{
		Debug.Log("TapjoyPlugin.showOffers: no offers");
		if (viewOpened != null) viewOpened(TapjoyViewType.OFFERWALL_VIEW);
		if (viewClosed != null) viewClosed(TapjoyViewType.OFFERWALL_VIEW);
	}

	/// <summary>Asks for a full-screen ad: there is none.</summary>
	public static void GetFullScreenAd()
	{
		if (getFullScreenAdFailed != null) getFullScreenAdFailed();
	}

	/// <summary>Shows the full-screen ad got before: as none is ever got, nothing shows.</summary>
	public static void ShowFullScreenAd()
	{
		Debug.Log("TapjoyPlugin.showFullScreenAd: no ad");
	}

	public static void GetTapPoints()
	{
		if (IsConnected)
		{
			if (getTapPointsSucceeded != null) getTapPointsSucceeded(tapPoints);
		}
		else
		{
			if (getTapPointsFailed != null) getTapPointsFailed();
		}
	}

	/// <summary>Spends points: only 0 of them can be, from a balance of 0.</summary>
	public static void SpendTapPoints(int points)
	{
		if (IsConnected && points >= 0 && points <= tapPoints)
		{
			if (spendTapPointsSucceeded != null) spendTapPointsSucceeded(tapPoints - points);
		}
		else
		{
			if (spendTapPointsFailed != null) spendTapPointsFailed();
		}
	}

	/// <summary>Awards points: the balance stays 0, so it fails.</summary>
	public static void AwardTapPoints(int points)
	{
		if (awardTapPointsFailed != null) awardTapPointsFailed();
	}

	/// <summary>The balance last read: 0.</summary>
	public static int QueryTapPoints()
	{
		return tapPoints;
	}

	/// <summary>Asks for a display ad (banner): there is none.</summary>
	public static void GetDisplayAd()
	{
		if (getDisplayAdFailed != null) getDisplayAdFailed();
	}

	/// <summary>Moves the display ad; there is none to move.</summary>
	public static void MoveDisplayAd(int x, int y)
	{
	}
}
