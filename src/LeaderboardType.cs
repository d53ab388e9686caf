/*
 * The definition of one leaderboard on the backend: its id and name, whether a lower score ranks
 * higher, the accepted score range and the text shown before and after a score.
 */
public class LeaderboardType
{
	public string	id;
	public string	name;
	public bool		lowToHigh;
	public int		minScore;
	public int		maxScore;
	public string	scorePrefix;
	public string	scoreSufix;
}
