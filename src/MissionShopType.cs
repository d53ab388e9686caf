/*
 * What a shop mission counts: items bought, skullies spent, upgrades taken to their last level, or
 * consumable items used.
 */
public enum MissionShopType
{
	Buy,
	SpendCash,
	MaxOutUpgrade,
	UseItem
}
