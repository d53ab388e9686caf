/* The layers PlayerCollisionBroadcaster tests; each value indexes its receiver lists. */
public enum PlayerCollisionLayer
{
	Item,
	Pickup,
	NPC
}
