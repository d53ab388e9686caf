// Stand-in for the leaderboard and achievement events of Prime31's Google Play Game Services
// plug-in (GPGManager): PlayGameServices raises them at once, on the caller's thread, when a score
// submission, a score load or an achievement unlock finishes.
using System;
using System.Collections.Generic;

public partial class GPGManager
{
	/// <summary>Score submitted: the leaderboard and the report (leaderboardId, score, isNewBest).</summary>
	public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	/// <summary>Score not submitted: the leaderboard and the reason.</summary>
	public static event Action<string, string> submitScoreFailedEvent;
	/// <summary>Scores loaded: best first.</summary>
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;
	/// <summary>Scores not loaded: the leaderboard and the reason.</summary>
	public static event Action<string, string> loadScoresFailedEvent;
	/// <summary>Achievement unlocked: its id and whether this call unlocked it (false when it already was).</summary>
	public static event Action<string, bool> unlockAchievementSucceededEvent;
	/// <summary>Achievement not unlocked: its id and the reason.</summary>
	public static event Action<string, string> unlockAchievementFailedEvent;

	internal static void RaiseSubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> report) { if (submitScoreSucceededEvent != null) submitScoreSucceededEvent(leaderboardId, report); }
	internal static void RaiseSubmitScoreFailed(string leaderboardId, string error) { if (submitScoreFailedEvent != null) submitScoreFailedEvent(leaderboardId, error); }
	internal static void RaiseLoadScoresSucceeded(List<GPGScore> scores) { if (loadScoresSucceededEvent != null) loadScoresSucceededEvent(scores); }
	internal static void RaiseLoadScoresFailed(string leaderboardId, string error) { if (loadScoresFailedEvent != null) loadScoresFailedEvent(leaderboardId, error); }
	internal static void RaiseUnlockAchievementSucceeded(string achievementId, bool newlyUnlocked) { if (unlockAchievementSucceededEvent != null) unlockAchievementSucceededEvent(achievementId, newlyUnlocked); }
	internal static void RaiseUnlockAchievementFailed(string achievementId, string error) { if (unlockAchievementFailedEvent != null) unlockAchievementFailedEvent(achievementId, error); }
}
