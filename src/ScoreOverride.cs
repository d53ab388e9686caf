/*
 * How a reported score replaces the one the leaderboard already holds for the player.
 */
public enum ScoreOverride
{
	BIGGEST_SCORE
}
