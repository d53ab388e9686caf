// Stand-in for the leaderboard, achievement and player calls of Prime31's Google Play Game Services
// plug-in (PlayGameServices): the signed-in player is the one local player; submitted scores (per
// leaderboard) and unlocked achievements are kept in memory for this run. The social leaderboard
// also lists the people in the player's circles (the Google+ stand-in's people.txt), each with no
// score known here (0). Every call finishes at
// once and raises its GPGManager event before it returns; the Play Games screens are not shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PlayGameServices
{
	public const string PlayerName = "Player";
	public const string NotSignedIn = "Not signed in";

	class SubmittedScore
	{
		public long value;
		public DateTime when;
	}

	static readonly Dictionary<string, List<SubmittedScore>> submittedScores = new Dictionary<string, List<SubmittedScore>>();
	static readonly Dictionary<string, GPGAchievementMetadata> unlockedAchievements = new Dictionary<string, GPGAchievementMetadata>();

	/// <summary>The signed-in player's profile, null when nobody is signed in.</summary>
	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		if (!isSignedIn()) return null;
		GPGPlayerInfo info = new GPGPlayerInfo();
		info.playerId = PlayerId;
		info.name = PlayerName;
		info.avatarUrl = "";
		return info;
	}

	/// <summary>Keeps the score: submitScoreSucceededEvent(leaderboard, report), else submitScoreFailedEvent.</summary>
	public static void submitScore(string leaderboardId, long score)
	{
		if (!isSignedIn()) { Log("submitScore " + leaderboardId + ": " + NotSignedIn); GPGManager.RaiseSubmitScoreFailed(leaderboardId, NotSignedIn); return; }
		List<SubmittedScore> list;
		if (!submittedScores.TryGetValue(leaderboardId ?? "", out list)) submittedScores[leaderboardId ?? ""] = list = new List<SubmittedScore>();
		bool newBest = true;
		foreach (SubmittedScore s in list) if (s.value >= score) newBest = false;
		SubmittedScore entry = new SubmittedScore();
		entry.value = score;
		entry.when = DateTime.Now;
		list.Add(entry);
		Log("submitScore " + leaderboardId + " " + score + (newBest ? " (new best)" : ""));
		Dictionary<string, object> report = new Dictionary<string, object>();
		report["leaderboardId"] = leaderboardId;
		report["score"] = score;
		report["isNewBest"] = newBest;
		GPGManager.RaiseSubmitScoreSucceeded(leaderboardId, report);
	}

	/// <summary>
	/// The leaderboard's scores within the time scope, best first: loadScoresSucceededEvent, else
	/// loadScoresFailedEvent. Only the local player has scores, so the public leaderboard and the
	/// player-centred window give one score or none; the social one adds the people in the circles.
	/// </summary>
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
	{
		if (!isSignedIn()) { Log("loadScoresForLeaderboard " + leaderboardId + ": " + NotSignedIn); GPGManager.RaiseLoadScoresFailed(leaderboardId, NotSignedIn); return; }
		DateTime now = DateTime.Now;
		DateTime from = timeScope == GPGLeaderboardTimeScope.Today ? now.Date : timeScope == GPGLeaderboardTimeScope.Week ? now.AddDays(-7) : DateTime.MinValue;
		SubmittedScore best = null;
		List<SubmittedScore> list;
		if (submittedScores.TryGetValue(leaderboardId ?? "", out list))
		{
			foreach (SubmittedScore s in list)
			{
				if (s.when >= from && (best == null || s.value > best.value)) best = s;
			}
		}
		List<GPGScore> scores = new List<GPGScore>();
		if (best != null)
		{
			GPGScore score = new GPGScore();
			score.leaderboardId = leaderboardId;
			score.playerId = PlayerId;
			score.displayName = PlayerName;
			score.value = best.value;
			score.formattedScore = best.value.ToString();
			score.rank = 1;
			score.writeTimestamp = best.when;
			scores.Add(score);
		}
		if (isSocial)
		{
			foreach (Dictionary<string, string> person in GooglePlusAndroid.People())
			{
				GPGScore score = new GPGScore();
				score.leaderboardId = leaderboardId;
				score.playerId = person["id"];
				score.displayName = person["displayName"];
				score.formattedScore = "0";
				scores.Add(score);
			}
		}
		Log("loadScoresForLeaderboard " + leaderboardId + " " + timeScope + ": " + scores.Count + " score(s)");
		GPGManager.RaiseLoadScoresSucceeded(scores);
	}

	/// <summary>Unlocks the achievement: unlockAchievementSucceededEvent(id, newly unlocked), else unlockAchievementFailedEvent.</summary>
	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!isSignedIn()) { Log("unlockAchievement " + achievementId + ": " + NotSignedIn); GPGManager.RaiseUnlockAchievementFailed(achievementId, NotSignedIn); return; }
		bool newlyUnlocked = !unlockedAchievements.ContainsKey(achievementId ?? "");
		if (newlyUnlocked)
		{
			GPGAchievementMetadata a = new GPGAchievementMetadata();
			a.achievementId = achievementId;
			a.isUnlocked = true;
			a.lastUpdatedTimestamp = DateTime.Now;
			unlockedAchievements[achievementId ?? ""] = a;
		}
		Log("unlockAchievement " + achievementId + (newlyUnlocked ? "" : " (already unlocked)"));
		GPGManager.RaiseUnlockAchievementSucceeded(achievementId, newlyUnlocked);
	}

	/// <summary>The achievements unlocked so far, each a copy.</summary>
	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		List<GPGAchievementMetadata> all = new List<GPGAchievementMetadata>();
		foreach (GPGAchievementMetadata a in unlockedAchievements.Values)
		{
			GPGAchievementMetadata copy = new GPGAchievementMetadata();
			copy.achievementId = a.achievementId;
			copy.isUnlocked = a.isUnlocked;
			copy.lastUpdatedTimestamp = a.lastUpdatedTimestamp;
			all.Add(copy);
		}
		return all;
	}

	public static void showAchievements()
	{
		Log("showAchievements: " + unlockedAchievements.Count + " unlocked (no screen here)");
	}

	public static void showLeaderboards()
	{
		Log("showLeaderboards: " + submittedScores.Count + " leaderboard(s) with scores (no screen here)");
	}
}
