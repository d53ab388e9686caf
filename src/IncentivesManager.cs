/*
 * Keeps the incentives the menus add and picks the one to offer. Each incentive belongs to the
 * scene it was added in and is checked only while that scene is loaded; adding one with the name
 * of another replaces it but keeps its session counters. CheckForIncentive checks them all and
 * picks the applicable one with the lowest priority value (the first added on a tie);
 * ShowCurrentIncentive shows its popup and makes it LastIncentive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IncentivesManager
{
	private static List<Incentive> incentives = new List<Incentive>();
	private static Incentive currentIncentive;
	private static Incentive lastIncentive;

	/// <summary>
	/// The incentive shown last, kept after its popup closes so the close callback can read its
	/// transition.
	/// </summary>
	public static Incentive LastIncentive
	{
		get
		{
			return lastIncentive;
		}
	}

	public static void AddIncentive(Incentive incentive)
	{
		if (incentive == null)
		{
			return;
		}

		incentive.SceneName = Application.loadedLevelName;

		for (int i = 0; i < incentives.Count; i++)
		{
			if (incentives[i].Id == incentive.Id)
			{
				incentive.TakeCountersFrom(incentives[i]);
				if (currentIncentive == incentives[i])
				{
					currentIncentive = null;
				}
				incentives[i] = incentive;
				return;
			}
		}

		incentives.Add(incentive);
	}

	/// <summary>
	/// Checks every incentive of the loaded scene and keeps the one to show; true when there is
	/// one.
	/// </summary>
	public static bool CheckForIncentive()
	{
		currentIncentive = null;
		int bestPriority = -1;
		string scene = Application.loadedLevelName;

		// A copy, as an evaluator may add incentives while it runs.
		foreach (Incentive incentive in incentives.ToArray())
		{
			if (incentive.SceneName != scene)
			{
				continue;
			}

			int priority = -1;
			try
			{
				priority = incentive.Check();
			}
			catch (Exception e)
			{
				Debug.LogError("[IncentivesManager] The evaluator of " + incentive.Id + " failed: " + e);
				priority = -1;
			}

			if (priority >= 0 && (currentIncentive == null || priority < bestPriority))
			{
				currentIncentive = incentive;
				bestPriority = priority;
			}
		}

		return currentIncentive != null;
	}

	/// <summary>
	/// Shows the popup of the incentive the last check picked; callback gets the close result.
	/// When there is none, or its popup can't be found, callback gets Cancel at once.
	/// </summary>
	public static void ShowCurrentIncentive(GUI3DPopupManager.OnClosePopup callback)
	{
		Incentive incentive = currentIncentive;
		currentIncentive = null;

		if (incentive == null)
		{
			if (callback != null)
			{
				callback(GUI3DPopupManager.PopupResult.Cancel);
			}
			return;
		}

		lastIncentive = incentive;

		bool popupShowing = GUI3DPopupManager.Instance.CurrentPopup != null;
		incentive.Show(callback);

		// With no popup showing before, the incentive's popup is the current one now unless it
		// doesn't exist; then the caller goes on as if it had been cancelled.
		if (!popupShowing && GUI3DPopupManager.Instance.CurrentPopup == null)
		{
			Debug.LogWarning("[IncentivesManager] The popup of " + incentive.Id + " could not be shown.");
			if (callback != null)
			{
				callback(GUI3DPopupManager.PopupResult.Cancel);
			}
		}
	}
}
