/*
 * The kind of coin a mob's mission counts, named as the game's ItemType values so that the name
 * can be handed to the mission as it is: skullies (Coin) or gems (Buck). NONE counts none.
 */
public enum FredMobMissonCoinType
{
	NONE,
	Coin,
	Buck
}
