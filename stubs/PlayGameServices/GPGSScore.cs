// Stand-in for the adapter that shows a Play Games score (GPGScore) to the engine's social API as
// an IScore; reporting it again goes through the active social platform.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGSScore : IScore
{
	readonly GPGScore score;

	public GPGSScore(GPGScore score)
	{
		this.score = score;
	}

	/// <summary>The plug-in's score this one shows.</summary>
	public GPGScore Score { get { return score; } }

	public void ReportScore(Action<bool> callback)
	{
		Social.ReportScore(score.value, score.leaderboardId, callback);
	}

	public string leaderboardID { get { return score.leaderboardId; } set { score.leaderboardId = value; } }
	public long value { get { return score.value; } set { score.value = value; } }
	public DateTime date { get { return score.writeTimestamp; } }
	public string formattedValue { get { return score.formattedScore; } }
	public string userID { get { return score.playerId; } }
	public int rank { get { return score.rank; } }
}
