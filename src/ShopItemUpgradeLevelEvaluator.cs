/*
 * Applies when the shop item with the given id exists and its upgrade level lies within minLevel
 * and maxLevel inclusive; with validateCanBuy set, the shop must also report it purchasable.
 */
using UnityEngine;

public class ShopItemUpgradeLevelEvaluator : PriorityEvaluator
{
    private int shopItemId;
    private int minLevel;
    private int maxLevel;
	private bool validateCanBuy;
	
	public ShopItemUpgradeLevelEvaluator (int shopItemId, int minLevel, int maxLevel, bool validateCanBuy = false)
	{
		this.shopItemId = shopItemId;
		this.minLevel = minLevel;
		this.maxLevel = maxLevel;
		this.validateCanBuy = validateCanBuy;
	}
		
	public override int Evaluate(Incentive incentive)
	{
		ItemInfo item = Shop.Instance.GetItem (shopItemId);
		
		if (item != null && item.Upgrades >= minLevel && item.Upgrades <= maxLevel)
		{
			if (!validateCanBuy || Shop.Instance.CanPurchaseItem(item))
			{
				return incentive.Priority;
			}
		}
		
		return -1;
	}
}
