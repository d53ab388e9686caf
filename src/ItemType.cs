/*
 * The kind of an item on the track; the chunk queues, pickups and missions sort items by it.
 */
public enum ItemType
{
	Default,
	Coin,
	Buck,
	Platform,
	Trap,
	Obstacle,
	Breakable,
	MysteryBox,
	Shield,
	Life,
	Warp,
	Decoration
}
