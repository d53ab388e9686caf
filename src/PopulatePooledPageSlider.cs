/*
 * Passes ItemInfo records of the configured Type, each with its tag, to a ShopPageSlider. It
 * applies the same one-time-purchased and semicolon tag filtering as PopulatePageSlider but does
 * not check Enabled. After a purchase, a one-time or day-limited market item in the loaded list
 * triggers a refresh of the whole list, while any other item refreshes only its own entry.
 */
using System;
using UnityEngine;

/// <summary>
/// Populate page slider with shop items info by type.
/// </summary>
public class PopulatePooledPageSlider : MonoBehaviour, IGUI3DInit
{
	public string Type;
    public string TagFilter;

	public GUI3DTransition transition;
	
	private ShopPageSlider pageSlider;
	private Shop shop;
	private ItemInfo[] itemList;

	public void GUI3DInit()
	{
		shop = MonoBehaviorSingletonCreate<Shop>.Instance;
		shop.PurchaseSuccessEvent += OnPurchase;
		
		Populate();
	}

	public void GUI3DDestroy()
	{
        if (shop != null)
		{
			shop.ClearListeners();
			shop.PurchaseSuccessEvent -= OnPurchase;
        }
	}

	/// <summary>
	/// Load and add items with current type to GUI3DPageSlider.
	/// </summary>
	public void Populate()
 	{
		pageSlider = GetComponent<ShopPageSlider>();

		itemList = MonoBehaviorSingletonCreate<Shop>.Instance.GetItemsByType(Type);

        // Filter
        string[] tags = null;
        if (TagFilter != string.Empty)
        {
            tags = TagFilter.Split(';');
        }

		if(itemList != null)
		{
          	if(itemList != null)
     		{
				for(int i = 0; i < itemList.Length; i++)
				{
					ItemInfo itemInfo = itemList[i];

					// Non-market items always pass; a market item is dropped only when it is both
					// OneTime and already Purchased.
					if(!(itemInfo is MarketItemInfo) || (!((MarketItemInfo)itemInfo).OneTime || !itemInfo.Purchased))
					{
		                if (tags != null)
		                {
							// With a filter set, an item is added at most once, on its first
							// matching tag.
							foreach (string tag in tags)
							{
							    if (itemInfo.Tag == tag)
							    {
							        pageSlider.AddItem(itemInfo, itemInfo.Tag);
							        break;
							    }
							}
						}
						else
						{
							pageSlider.AddItem(itemInfo, itemInfo.Tag);
						}

					}
			   	}
			}
		}
	}

	void OnPurchase (ItemInfo item, bool isPurchase)
	{
		if(item is MarketItemInfo)
		{
			if(((MarketItemInfo)item).OneTime || ((MarketItemInfo)item).Days > 0)
			{
				if (HasItem(item))
				{
					pageSlider.RefreshItemsList();
				}
			}
			else
			{
				pageSlider.RefreshItem(item);
			}
		}
		else
		{
			pageSlider.RefreshItem(item);
		}
	}

	/// <summary>
	/// Matches by id against the list loaded in Populate, so items of other types do not force a
	/// full refresh.
	/// </summary>
	bool HasItem(ItemInfo item)
	{
		foreach(var _item in itemList)
		{
			if (_item.Id == item.Id)
			{
				return true;
			}
		}
		return false;
	}
}
