/*
 * The answer of a leaderboard command: whether it succeeded and, when it did not, the error's
 * text.
 */
public delegate void SolnoLioCommandResult(bool finishOk, string error);
