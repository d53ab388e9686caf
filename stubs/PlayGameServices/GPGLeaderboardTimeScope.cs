// Stand-in for the leaderboard time scope of Prime31's Google Play Game Services plug-in
// (GPGLeaderboardTimeScope): which submissions a score load looks at.
public enum GPGLeaderboardTimeScope
{
	Today,
	Week,
	AllTime
}
