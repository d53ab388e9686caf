/*
 * One leaderboard row. CompareTo returns other score minus own score, so 300 versus 500 gives 200,
 * and sorting puts 500 first.
 */
using System;

public class LeaderboardScoreData : IComparable
{
	public int rank;
	public int level;
	public int score;
	public string playerName;
	public string url;
	
	public LeaderboardScoreData (int rank, int score, string playerName, string url, int level)
	{
		this.rank = rank;
		this.score = score;
		this.playerName = playerName;
		this.url = url;
		this.level = level;
	}
	
	public int CompareTo (object obj)
	{
		LeaderboardScoreData o = (LeaderboardScoreData)obj;
		return o.score - this.score;
	}
}
