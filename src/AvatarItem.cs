/*
 * A page-slider entry for a character in the shop. Tapping an owned character equips it and goes
 * back, while tapping an unowned one opens a buy popup showing its price. Confirming that popup
 * either buys directly after a money check or, for MarketItemInfo items, starts an online purchase
 * whose result arrives in the private OnPurchase callback. When money is short, a follow-up popup
 * can move to the shop GUI and open its money tab. Refresh hides or shows the price widgets and is
 * run on creation and after each purchase.
 */
using UnityEngine;

public class AvatarItem : PageSliderItem
{
	public GUI3DObject CoinIcon;
	public GUI3DText Price;
	public GUI3DObject PriceContainer;
	public string ShopGUI;
	public string MoneyTab;
	public string ItemInfoPopup;
	public string BuyPopup;
	public string NotEnoughMoneyPopup;
	public string Processing;
	public string Error;
	OnGUIActivated onGuiActive;
	delegate void OnGUIActivated();
	
	public override void Create(ItemInfo item, GUI3DPageSlider pageSlider)
	{
		base.Create(item, pageSlider);
		Refresh();
	}	

	protected override void OnRelease(GUI3DOnReleaseEvent evt)
	{
       	if (Item.Purchased)
		{
			Shop.Instance.Equip(Item.Id);
			//Back to Avatar Screen
            GUI3DManager.Instance.ExecuteTransition("Back", false);
		}
		else
		{
			GUI3DSkinType skinType = GUI3DGlobalParameters.Instance.GetSkinType(Item.PictureGroup, Item.PictureName);
			// OnCloseBuyPopup receives the player's answer once this popup is closed.
			GUI3DPopupManager.Instance.ShowPopup(BuyPopup, Item.Description, Item.Name, skinType, OnCloseBuyPopup);
			
			// The price is written after ShowPopup returns, into whatever popup is then current;
			// if none is current, or it has no BuyPopup, no price is shown.
			if (GUI3DPopupManager.Instance.CurrentPopup != null)
			{
				BuyPopup buyPopup = GUI3DPopupManager.Instance.CurrentPopup.GetComponent<BuyPopup>();
				if (buyPopup != null)
				{
					buyPopup.Price.SetText(StringUtil.FormatNumbers(Shop.Instance.GetItemPrice(Item)));
				}
			}
		}
	}
    
	public override void OnPurchase()
    {
        Refresh();
    }
	
	public override void Refresh()
	{
		// A price of zero is treated like an owned item, so price text, coin icon and container
		// are all hidden; each widget is optional and skipped when unassigned.
		if (Item.Purchased || Shop.Instance.GetItemPrice(Item) == 0)
		{
			if (Price != null)
			{
				Price.SetVisible(false);
			}
			if (CoinIcon != null)
			{
				CoinIcon.SetVisible(false);
			}
			if (PriceContainer != null)
			{
				PriceContainer.SetVisible(false);
			}
		}
		else
		{
			if (Price != null)
			{
				Price.SetVisible(true);
				Price.SetText(StringUtil.FormatNumbers(Shop.Instance.GetItemPrice(Item)));
			}
			if (CoinIcon != null)
			{
				CoinIcon.SetVisible(true);
			}
			if (PriceContainer != null)
			{
				PriceContainer.SetVisible(true);
			}
		}
	}
	
    void OnCloseBuyPopup(GUI3DPopupManager.PopupResult result)
    {
        if (result == GUI3DPopupManager.PopupResult.Yes)
        {
			// Items that are not MarketItemInfo are bought at once after CheckMoney;
			// MarketItemInfo items need a network connection and report back asynchronously
			// through OnPurchase.
			MarketItemInfo iAItem = Item as MarketItemInfo;
			if (iAItem == null)
			{
				if (Shop.Instance.CheckMoney(Item.Id))
				{
                    Shop.Instance.Purchase(Item.Id);
				}
				else
                {
                    GUI3DPopupManager.Instance.ShowPopup(NotEnoughMoneyPopup, OnCloseNotEnoughMoney);
                }
			}
			else
			{
				// Check available connection
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					GUI3DPopupManager.Instance.ShowPopup(Processing);
                    // A false return from this Purchase overload leads to the not-enough-money
                    // prompt.
                    if (!Shop.Instance.Purchase(Item.Id, new ShopBase<Shop>.OnPurchase(OnPurchase)))
	                {
                        GUI3DPopupManager.Instance.ShowPopup(NotEnoughMoneyPopup, OnCloseNotEnoughMoney);
					}
				}
				else
				{
                    GUI3DPopupManager.Instance.ShowPopup(Error, "Internet connection unavailable", "Error");
				}
			}            
        }
    }

    void OnCloseNotEnoughMoney(GUI3DPopupManager.PopupResult result)
    {
        if (result == GUI3DPopupManager.PopupResult.Yes)
        {
            // OnShopActive runs once the GoShop transition finishes.
            GUI3DManager.Instance.ExecuteTransition("GoShop", OnShopActive, false);
        }
    }

    void OnShopActive(bool res)
    {
        GUI3D shopGUI = null;
        shopGUI = GUI3DManager.Instance.GetGUI(ShopGUI);
        // ShopGUI must name a GUI known to the manager; the money tab is opened only if that GUI
        // contains a tab control.
        GUI3DTabControl tabCtrl = shopGUI.GetComponentInChildren<GUI3DTabControl>();
        if (tabCtrl != null)
        {
            tabCtrl.SwitchToTab(MoneyTab);
        }
        else
        {
            Debug.Log("Can't find TabControl");
        }
    }
	
	/// <summary>
	/// Success closes the processing popup with Yes; Error closes it with No and then shows an
	/// error popup; any other result just closes it with No.
	/// </summary>
	void OnPurchase(ShopBase<Shop>.PurchaseResult res, string error)
    {
        if (res == ShopBase<Shop>.PurchaseResult.Success)
        {
           GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Yes);
        }
        else if (res == ShopBase<Shop>.PurchaseResult.Error)
        {                        
            GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
			// An empty error message is replaced with a generic one so the error popup has text.
			if (error == string.Empty)
			{
				error = "The operation could not be completed";
			}
            GUI3DPopupManager.Instance.ShowPopup(Error, error, "Error");
        }
        else
        {
			GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
		}
    }
}
