/*
 * The upgradeable shop items that the in-game incentives point at, by their shop item id.
 */
public enum ShopCategory
{
	Hoverboard = 101,
	IceCar = 103,
	Snowmobile = 104,
	Dynamite = 105,
	Magnet = 106,
	MagicHat = 108,
	SkullyMultiplier = 110,
}
