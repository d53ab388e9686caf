/*
 * Fills the GUI3DPageSlider on the same object with one prefab instance per shop item of the
 * configured Type. It skips disabled items, one-time market items already purchased and, when
 * TagFilter is set, items whose tag is not among its semicolon-separated values. GUI3DInit
 * subscribes to the shop's purchase event, populates the slider, and resets slider visibility when
 * the optional transition starts its intro; GUI3DDestroy detaches from the shop. After a purchase,
 * one-time items and items still inside their day window are removed from the slider, and other
 * items get their OnPurchase hook.
 */
using System;
using UnityEngine;


/// <summary>
/// Populate page slider with shop items info by type.
/// </summary>
public partial class PopulatePageSlider : MonoBehaviour, IGUI3DInit
{
	public GameObject ShopItemPrefab;
    public string Type;
    public string TagFilter;

	public GUI3DTransition transition;
	
    private GUI3DObject[] items;
	private GUI3DPageSlider pageSlider;
	private Shop shop;

	public Vector3 ItemScale = Vector3.one;

	public void GUI3DInit()
	{
		// Kept so GUI3DDestroy can detach from the same shop instance.
		shop = MonoBehaviorSingletonCreate<Shop>.Instance;
		shop.PurchaseSuccessEvent += OnPurchase;
		
		Populate();

		if(transition != null)
		{
			transition.TransitionStartEvent += delegate(GUI3DOnTransitionStartEvent evt) {
				// Visibility is reset only on the intro transition and only while this object is
				// active.
				if(transition.CurrentState == GUI3DTransition.States.Intro)
				{
					if(gameObject.activeSelf)
					{
						pageSlider.ResetVisibility();
					}
				}
			};
		}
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
		// check the prefab contains a PageSliderItem
		if(ShopItemPrefab.GetComponent<PageSliderItem>() == null)
			return;

		pageSlider = GetComponent<GUI3DPageSlider>();

		ItemInfo[] itemInfoList = MonoBehaviorSingletonCreate<Shop>.Instance.GetItemsByType(Type);

        // Filter
        string[] tags = null;
        // An empty TagFilter leaves tags null, which disables filtering; "A;B" accepts items
        // tagged A or B.
        if (TagFilter != string.Empty)
        {
            tags = TagFilter.Split(';');
        }

		if(itemInfoList != null)
		{
			// Sized to the full item list and indexed by list position, so slots for skipped items
			// stay null; the is checks in OnPurchase pass over those slots.
			items = new GUI3DObject[itemInfoList.Length];

          	if(itemInfoList != null)
     		 {
				for(int i = 0; i < itemInfoList.Length; i++)
				{
					ItemInfo itemInfo = itemInfoList[i];

					// Non-market items always pass; a market item is skipped only when it is both
					// OneTime and already Purchased.
					if(!(itemInfo is MarketItemInfo) || (!((MarketItemInfo)itemInfo).OneTime || !itemInfo.Purchased))
					{
		          		if(itemInfo.Enabled && ShopItemPrefab != null)
			            {
			                bool addItem = true;

			                if (tags != null)
			                {
			                    addItem = false;

			                    foreach (string tag in tags)
			                    {
			                        if (itemInfo.Tag == tag)
			                        {
			                            addItem = true;
			                            break;
			                        }
			                    }
			                }

			                if (addItem)
			                {
			                    items[i] = CreateShopItem(itemInfo);
			                    items[i].transform.localScale = ItemScale;
			                    pageSlider.AddItem(items[i]);
			                }
					    }
					}
			   	}
			}
		}
	}

    protected GUI3DObject CreateShopItem(ItemInfo itemInfo)
    {
        return CreatePageSliderItem<PageSliderItem>(itemInfo, ShopItemPrefab, pageSlider);
    }

	void OnPurchase (ItemInfo item, bool isPurchase)
	{
		if(items != null)
		{
			if(item is MarketItemInfo){
				if(((MarketItemInfo)item).OneTime)
				{
					for(int i = 0; i < items.Length; i++)
					{
						if(items[i] is PageSliderItem)
						{
							if(((PageSliderItem)items[i]).Item.Id == item.Id)
							{
								GUI3DObject obj = items[i];
								pageSlider.RemoveItem(obj);
								 Debug.Log("Removing item");
								return;
							}
						}
					}
				}
				else if(((MarketItemInfo)item).Days > 0)
				{
					int days = ((MarketItemInfo)item).Days;
					int diff = 0;
					// diff counts whole days since the last Twitter or Facebook date; for any
					// other tag it stays 0 and so always fits within Days. Example: Days 1 with a
					// last date of yesterday gives diff 1, so the item is removed.
					if(item.Tag == "Twitter")
					{
						diff = (DateTime.Now.Date - GameDataBase<GameData>.Instance.LastTwitterDate).Days;
					}
					else if(item.Tag == "Facebook")
					{
						diff = (DateTime.Now.Date - GameDataBase<GameData>.Instance.LastFacebookDate).Days;
					}

					if(diff <= days)
					{
						for(int i = 0; i < items.Length; i++)
						{
							if(items[i] is ShopItem)
							{
								if(((ShopItem)items[i]).Item.Id == item.Id)
								{
									GUI3DObject obj = items[i];
									pageSlider.RemoveItem(obj);
									break;
								}
							}
						}
						// Inside the day window the method returns here whether or not an entry
						// matched, so OnPurchase is not forwarded.
						return;
					}
				}
			}

			// Reached by non-market items, by market items with neither OneTime nor Days, by Days
			// items past their window, and by one-time items not found above; only the first entry
			// with a matching id is notified.
			for(int i = 0; i < items.Length; i++)
			{
				if(items[i] is PageSliderItem)
				{
					PageSliderItem page = (PageSliderItem)items[i];
					if(page.Item.Id == item.Id)
					{
						page.OnPurchase();
						break;
					}
				}
			}
		}
	}
}
