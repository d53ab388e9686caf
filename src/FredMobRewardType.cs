/*
 * What a mob gives once its objective is reached: gems (bucks), skullies, a shop item or a stack
 * of one of the consumables. NONE is a mob whose data names no reward.
 */
public enum FredMobRewardType
{
	NONE,
	BUCKS,
	SKULLIES,
	SHOP_ITEM,
	SHIELD,
	SAFETY_SPRING,
	CLOVER,
	SCARF,
	EARLY_START
}
