/*
 * Page slider for shop items that decides, item by item, whether each one is shown.
 */
using System;
using UnityEngine;

public class ShopPageSlider : GUI3DPooledPageSlider<ItemInfo, ShopPage>
{
	/// <summary>
	/// Tegra items show only on SHIELD devices and are disabled otherwise. A timed market item
	/// shows only after more than Days days, so Days 1 needs 2, and other tags always count 0 days.
	/// One-time market items and value packs hide once purchased, and hidden items show only if
	/// purchased.
	/// </summary>
	protected override bool CustomFilterVisibility (ItemInfo item)
	{
		if (item.IsTegraItem)
		{
			if (QualityManager.IsSHIELD())
			{
				return true;
			}
			item.Enabled = false;
			return false;
		}
		
		if (item is MarketItemInfo && ((MarketItemInfo)item).Days > 0)
		{
			int needDays = ((MarketItemInfo)item).Days;
			int days = 0;
			if (item.Tag == "Twitter")
			{
				days = (DateTime.Now.Date - GameDataBase<GameData>.Instance.LastTwitterDate).Days;
			}
			else if (item.Tag == "Facebook")
			{
				days = (DateTime.Now.Date - GameDataBase<GameData>.Instance.LastFacebookDate).Days;
			}
			
			if (days <= needDays)
			{
			    return false;
			}
			else
			{
				return true;
			}
		}
		else if (item is MarketItemInfo && ((MarketItemInfo)item).OneTime && item.Purchased)
		{
			Debug.Log("Item: " + item.Name + " hide...");
			return false;
		}
		else if (!item.HiddenItem || 
				  item.Purchased)
		{
			if (!item.IsValuePack || !item.Purchased)
			{
				return true;
			}
		}
		return false;
	}
}
