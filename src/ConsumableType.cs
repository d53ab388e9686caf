/*
 * The consumable shop items, by their shop item id.
 */
public enum ConsumableType
{
	LifeBonus = 201,
}
