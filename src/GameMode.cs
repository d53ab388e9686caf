/*
 * The kinds of run: a normal run, a mob event, or a versus race (single player, or sending or
 * replying to a friend's match).
 */
public enum GameMode
{
	Normal,
	Mob,
	VersusSinglePlayer,
	VersusMultiplayerSendMatch,
	VersusMultiplayerReplyMatch
}
