/*
 * One row of a leaderboard read from the backend: the player, the score, the place (from 0 for
 * the best) and the player's level.
 */
public class GameLeaderboard
{
	public string	playerId;
	public int		score;
	public int		rank;
	public int		playerLevel;
}
