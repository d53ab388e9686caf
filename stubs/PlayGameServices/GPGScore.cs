// Stand-in for a leaderboard score of Prime31's Google Play Game Services plug-in (GPGScore): one
// player's best score on a leaderboard, as PlayGameServices.loadScoresForLeaderboard hands it out.
using System;

public class GPGScore
{
	public string leaderboardId;
	public string playerId;
	public string displayName;
	public long value;
	public string formattedScore;
	/// <summary>The place on the leaderboard, from 1.</summary>
	public int rank;
	public DateTime writeTimestamp;
}
