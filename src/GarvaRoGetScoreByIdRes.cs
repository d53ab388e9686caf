/*
 * The answer of a score lookup on the game's backend: whether it succeeded and the player's score
 * on the leaderboard.
 */
public delegate void GarvaRoGetScoreByIdRes(bool finishOk, int score);
