/*
 * Applies when the shop item with the given id exists and its Count lies in the inclusive range;
 * minAmount 0 and maxAmount 2 match counts 0, 1 and 2.
 */
using System;
using UnityEngine;

public class ShopItemAmountEvaluator : PriorityEvaluator
{
    private int shopItemId;
    private int minAmount;
    private int maxAmount;
	
	public ShopItemAmountEvaluator (int shopItemId, int minAmount, int maxAmount)
	{
		this.shopItemId = shopItemId;
		this.minAmount = minAmount;
		this.maxAmount = maxAmount;
	}
	
	public override int Evaluate(Incentive incentive)
	{
		ItemInfo item = Shop.Instance.GetItem (shopItemId);
		
		if (item != null && item.Count >= minAmount && item.Count <= maxAmount)
		{
			return incentive.Priority;
		}
		
		return -1;
	}
}
