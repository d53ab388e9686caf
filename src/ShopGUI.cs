/*
 * Shop screen controller that switches between the five tabs and can highlight a specific item.
 * ShowTab maps the enum to a tab and, when given an item id, moves that tab's page slider to the
 * item's page and makes its entry blink. The two ShowTabWithSomethingToBuy methods scan the tabs
 * in a fixed order and open the first one holding an affordable item in the requested currency.
 */
using System;
using UnityEngine;

public class ShopGUI : MonoBehaviorSingletonGUI3D<ShopGUI>
{
	public GUI3DTabControl tabControl;
	public GUI3DTab tabCharacters;
	public GUI3DTab tabMounts;
	public GUI3DTab tabUpgrades;
	public GUI3DTab tabBoosts;
	public GUI3DTab tabWorlds;
	
	/// <summary>
	/// None matches no case in ShowTab, so the current tab stays while an item id is still looked
	/// up in it.
	/// </summary>
	public enum ShopTab
	{
		None = -1,
		
		Characters,
	    Mounts,
	    Upgrades,
		Boosts,
	    Worlds,
	}
	
	public void ShowTab(ShopTab tab, int shopItemIdToShow = -1)
	{
		switch (tab)
		{
		case ShopTab.Characters:
			tabControl.SwitchToTab(tabCharacters.name);
			break;
		case ShopTab.Mounts:
			tabControl.SwitchToTab(tabMounts.name);
			break;
		case ShopTab.Upgrades:
			tabControl.SwitchToTab(tabUpgrades.name);
			break;
		case ShopTab.Boosts:
			tabControl.SwitchToTab(tabBoosts.name);
			break;
		case ShopTab.Worlds:
			tabControl.SwitchToTab(tabWorlds.name);
			break;
		}
		if (shopItemIdToShow != -1)
		{
			// This must run after the switch so that ActiveTab is the new tab; a page of -1 means
			// the item is not in this slider, and nothing moves.
			ShopPageSlider cps = tabControl.ActiveTab.Content.GetComponentInChildren<ShopPageSlider>();
			ItemInfo item = Shop.Instance.GetItem(shopItemIdToShow);
			if (cps != null && item != null)
			{
				int page = cps.GetItemPageNumber(item);
				if (page >= 0)
				{
					cps.CurrentPage = page;
					GUI3DPooledPageSliderItem<ItemInfo, ShopPage> guiItem = cps.GetItemGuiObject(item);
					if (guiItem is ShopItem)
					{
						ShopItem shopItem = (ShopItem)guiItem;
						shopItem.EnableBlink();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Tabs are checked in the order Characters, Mounts, Upgrades, Boosts, Worlds; if none has an
	/// affordable soft-cash item, the tab stays unchanged.
	/// </summary>
	public void ShowTabWithSomethingToBuyInSkullies()
	{
		if (GetItemsCountAvailableInTab(tabCharacters, true, false) > 0)
		{
			tabControl.SwitchToTab(tabCharacters.name);
		}
		else if (GetItemsCountAvailableInTab(tabMounts, true, false) > 0)
		{
			tabControl.SwitchToTab(tabMounts.name);
		}
		else if (GetItemsCountAvailableInTab(tabUpgrades, true, false) > 0)
		{
			tabControl.SwitchToTab(tabUpgrades.name);
		}
		else if (GetItemsCountAvailableInTab(tabBoosts, true, false) > 0)
		{
			tabControl.SwitchToTab(tabBoosts.name);
		}
		else if (GetItemsCountAvailableInTab(tabWorlds, true, false) > 0)
		{
			tabControl.SwitchToTab(tabWorlds.name);
		}
	}
	
	public void ShowTabWithSomethingToBuyInBucks()
	{
		if (GetItemsCountAvailableInTab(tabCharacters, false, true) > 0)
		{
			tabControl.SwitchToTab(tabCharacters.name);
		}
		else if (GetItemsCountAvailableInTab(tabMounts, false, true) > 0)
		{
			tabControl.SwitchToTab(tabMounts.name);
		}
		else if (GetItemsCountAvailableInTab(tabUpgrades, false, true) > 0)
		{
			tabControl.SwitchToTab(tabUpgrades.name);
		}
		else if (GetItemsCountAvailableInTab(tabBoosts, false, true) > 0)
		{
			tabControl.SwitchToTab(tabBoosts.name);
		}
		else if (GetItemsCountAvailableInTab(tabWorlds, false, true) > 0)
		{
			tabControl.SwitchToTab(tabWorlds.name);
		}
	}
	
	/// <summary>
	/// Counts purchasable items using the type and tag on the tab's AvailableItems component; a tab
	/// without one counts as 0.
	/// </summary>
	private int GetItemsCountAvailableInTab(GUI3DTab tab, bool includeSoftCash, bool includeHardCash)
	{
		AvailableItems item = tab.GetComponentInChildren<AvailableItems>();
		if (item)
		{
			return Shop.Instance.CanPurchaseItemsCount(item.Type, item.Tag,
				includeSoftCash, includeHardCash);
		}
		return 0;
	}
}
