/*
 * The span of time a leaderboard query covers.
 */
public enum LeaderboardTime
{
	ALL_TIME
}
