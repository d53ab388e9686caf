/*
 * Draws one shop item as a slider cell and turns a tap on it into the matching shop action.
 * Refresh picks one of three looks (coming soon, owned or free, or for sale) by showing and hiding
 * optional widgets. SetIcon draws the picture and switches between standard and HD art as the page
 * becomes active or inactive. OnRelease routes a tap by item state and Tag to equip, select, info,
 * buy, store purchase or a confirm popup, and the popup callbacks finish the action through
 * Refresh or OnPurchase. The Facebook path chains a server date check, login, post and reward
 * through event handlers, each of which detaches its pair. While blinking is on, Update pulses the
 * cell's scale.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Widget fields are null-checked wherever they are used, so a prefab may leave any of them unset.
/// The elements of the Upgrades array are the exception: when the array is present, its entries are
/// used without a check.
/// </summary>
public class ShopItem : ShopPageSliderItem
{
    /// <summary>
    /// GUI object for coin icon
    /// </summary>
    public GUI3DObject CoinIcon;
    /// <summary>
    /// GUI object for hard cash icon
    /// </summary>
    public GUI3DObject HardCashIcon;
	/// <summary>
	/// GUI object for price background
	/// </summary>
	public GUI3DObject PriceBackground;
    /// <summary>
    /// GUI object for hard cash price background
    /// </summary>
    public GUI3DObject HardCashPriceBackground;
	/// <summary>
	/// GUI object for use background
	/// </summary>
	public GUI3DObject UseBackground;
    /// <summary>
    /// GUI object for unequip background
    /// </summary>
    public GUI3DObject UnequipBackground;
	/// <summary>
	/// GUI object for select background
	/// </summary>
	public GUI3DObject SelectBackground;
	/// <summary>
	/// GUI object for equipped background
	/// </summary>
	public GUI3DObject EquippedBackground;
	/// <summary>
	/// GUI object for selected background
	/// </summary>
	public GUI3DObject SelectedBackground;
	/// <summary>
	/// GUI object for key background
	/// </summary>
	public GUI3DObject Background;
	/// <summary>
	/// GUI object for coming soon indicator
	/// </summary>
	public GUI3DObject ComingSoon;
	/// <summary>
	/// GUI frame for equipped item
	/// </summary>
	public GUI3DFrame EquippedFrame;
	/// <summary>
	/// GUI frame for selected item
	/// </summary>
	public GUI3DFrame SelectedFrame;
	/// <summary>
	/// GUI frame for purchased item
	/// </summary>
	public GUI3DFrame PurchasedBackground;
    /// <summary>
    /// GUI text for price
    /// </summary>
    public GUI3DText Price;
    /// <summary>
    /// GUI text for hard cash price
    /// </summary>
    public GUI3DText HardCashPrice;
	/// <summary>
	/// GUI text for purchased
	/// </summary>
	public GUI3DText Purchased;
	/// <summary>
	/// GUI text for maxed out
	/// </summary>
	public GUI3DText MaxedOut;
	/// <summary>
	/// GUI text for consumables count
	/// </summary>
	public GUI3DText ConsumableCount;
	/// <summary>
	/// GUI object for the consumable count stamp
	/// </summary>
	public GUI3DFrame Stamp;
    /// <summary>
    /// GUI object for showing an item has been bought
    /// </summary>
    public GUI3DObject PurchasedIcon;
	/// <summary>
	/// GUI objects for upgrades
	/// </summary>
	public GUI3DObject[] Upgrades;
	/// <summary>
	/// GUI object for upgrade container
	/// </summary>
	public GUI3DObject UpgradeContainer;
	/// <summary>
	/// GUI text for upgrade counter
	/// </summary>
	public GUI3DText UpgradeCounter;
    /// <summary>
    /// Back transition
    /// </summary>
    public string BackTransition = "Back";
	/// <summary>
	/// GUI name
	/// </summary>
	public string ShopGUI;
	/// <summary>
	/// GUI name
	/// </summary>
	public string MoneyTab;
	/// <summary>
	/// Popup name
	/// </summary>
	public string ItemInfoPopup;
	/// <summary>
	/// Popup name
	/// </summary>
	public string BuyPopup;
	/// <summary>
	/// Popup name
	/// </summary>
	public string NotEnoughMoneyPopup;
	/// <summary>
	/// Popup name
	/// </summary>
	public string Processing;
	/// <summary>
	/// Popup name
	/// </summary>
	public string Error;
    /// <summary>
    /// Popup name
    /// </summary>
    public string ConfirmURL;
    /// <summary>
    /// For clothes and flags, equip automatically right after the purchase
    /// </summary>
    public bool EquipOnBuy = true;
    /// <summary>
    /// For mounts and flags, execute the back transition on select
    /// </summary>
    public bool ExecuteBackTransitionOnSelect = false;
    /// <summary>
    /// GUI object for discount icon
    /// </summary>
    public GUI3DObject DiscountIcon;
    /// <summary>
    /// GUI text for percent text
    /// </summary>
    public GUI3DText PercentText;
    /// <summary>
    /// GUI text for off text
    /// </summary>
    public GUI3DText OffText;
    /// <summary>
    /// GUI text for free text
    /// </summary>
    public GUI3DText FreeText;
    /// <summary>
    /// True once OnRefreshAssets has put the HD picture on the icon. Refresh passes it to SetIcon
    /// so a redraw keeps the HD art, and OnInactivePage reads it to know that an HD texture must be
    /// released.
    /// </summary>
    private bool showHd = false;
    /// <summary>
    /// Set by EnableBlink and cleared by DisableBlink, which OnInactivePage also calls; while true,
    /// Update pulses the cell's scale.
    /// </summary>
    private bool blinking = false;

	/// <summary>
	/// Coming-soon items ignore taps. Owned or free non-market items act on their Tag or their
	/// equip and select flags. Market items start a store purchase, and every other item opens the
	/// buy popup.
	/// </summary>
	protected override void OnRelease(GUI3DOnReleaseEvent evt)
	{
		if (Item.ComingSoon)
		{
			return;
		}

        // Free here means a shop price of 0 on an item that is not a market item; a market item
        // priced 0 still goes to the store purchase branch below.
        if (Item.Purchased || (MonoBehaviorSingletonCreate<Shop>.Instance.GetItemPrice(Item) == 0 && !((Item is MarketItemInfo) && (((MarketItemInfo)Item).Market))))
		{
            // The HD picture supplies the popup image only when both its group and name are
            // non-empty; otherwise the standard picture is used.
            GUI3DSkinType skinType;
            if (Item.HdPictureGroup != null && Item.HdPictureGroup != string.Empty && Item.HdPictureName != null && Item.HdPictureName != string.Empty)
            {
                skinType = GUI3DGlobalParameters.Instance.GetSkinType(Item.HdPictureGroup, Item.HdPictureName);
            }
            else
            {
                skinType = GUI3DGlobalParameters.Instance.GetSkinType(Item.PictureGroup, Item.PictureName);
            }

            // Each special tag needs the network: it checks reachability first and shows the Error
            // popup instead when the device is offline.
            if (Item.Tag == "OfferWall")
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    OfferWallManager.ShowOfferWall();
                }
                else
                {
                    GUI3DPopupManager.Instance.ShowPopup(Error, "Internet connection unavailable", "Error");
                }
            }
            else if (Item.Tag == "Twitter")
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    GUI3DPopupManager.Instance.ShowPopup(ConfirmURL, Item.Description, Item.Name, skinType, OnConfirmTwitter);
                }
                else
                {
                    GUI3DPopupManager.Instance.ShowPopup(Error, "Internet connection unavailable", "Error");
                }
            }
            else if (Item.Tag == "Facebook")
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // A Yes answer leads to OnConfirmFacebook, which starts the server date check,
                    // login and post chain.
                    GUI3DPopupManager.Instance.ShowPopup(ConfirmURL, Item.Description, Item.Name, skinType, OnConfirmFacebook);
                }
                else
                {
                    GUI3DPopupManager.Instance.ShowPopup(Error, "Internet connection unavailable", "Error");
                }
            }
            else if (Item.Tag == "OpenURL")
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // A Yes answer leads to OnConfirmURL, which opens the item's Url and then
                    // requests the purchase.
                    GUI3DPopupManager.Instance.ShowPopup(ConfirmURL, Item.Description, Item.Name, skinType, OnConfirmURL);
                }
                else
                {
                    GUI3DPopupManager.Instance.ShowPopup(Error, "Internet connection unavailable", "Error");
                }
            }
            else if (Item.Equippable)
            {
				// An equipped item is taken off only if it is Unequippable; an equipped item that
				// is not unequippable ignores the tap.
				if (Item.Equipped)
				{
                    if (Item.Unequippable)
                    {
                        // Equip and unequip are allowed only in the MainMenu level or while
                        // MobMissionManager reports no active mob.
                        if (Loader.GetLevel() == "MainMenu" || !(MobMissionManager.Instance.IsMobActive))
                        {
                            MonoBehaviorSingletonCreate<Shop>.Instance.Unequip(Item);
                        }
                    }
				}
				else
				{
					if (Loader.GetLevel() == "MainMenu" || !(MobMissionManager.Instance.IsMobActive))
					{
						MonoBehaviorSingletonCreate<Shop>.Instance.Equip(Item);

                        // Runs only when the guard above let the equip through.
                        if (ExecuteBackTransitionOnSelect)
                        {
                            GUI3DManager.Instance.ExecuteTransition(BackTransition);
                        }
					}
				}
            }
            else if (Item.Selectable)
            {
                // Tapping an already selected item unselects it if Unselectable. A selected World
                // item instead reopens the SelectDifficulty popup.
                if (Item.Selected)
                {
                    if (Loader.GetLevel() == "MainMenu" || !(MobMissionManager.Instance.IsMobActive))
                    {
                        if (Item.Unselectable)
                        {
                            MonoBehaviorSingletonCreate<Shop>.Instance.Unselect(Item);
                        }
                        else if (Item.Tag == "World")
                        {
                            GUI3DPopupManager.Instance.ShowPopup("SelectDifficulty");
                        }
                    }
                }
                else
                {
                    if (Loader.GetLevel() == "MainMenu" || !(MobMissionManager.Instance.IsMobActive))
                    {
                        // A newly selected World item also asks for a difficulty. With
                        // ExecuteBackTransitionOnSelect set, the popup is requested first and the
                        // back transition second.
                        MonoBehaviorSingletonCreate<Shop>.Instance.Select(Item);

                        if (Item.Tag == "World")
                        {
                            GUI3DPopupManager.Instance.ShowPopup("SelectDifficulty");
                        }

                        if (ExecuteBackTransitionOnSelect)
                        {
                            GUI3DManager.Instance.ExecuteTransition(BackTransition);
                        }
                    }
                }
            }
            else
            {
                // Owned items with no special action show an info popup, with the item itself
                // passed as popup data.
                object[] data = new object[] { Item };
                if (Item.HdPictureGroup != null && Item.HdPictureGroup != string.Empty && Item.HdPictureName != null && Item.HdPictureName != string.Empty)
                {
                    skinType = GUI3DGlobalParameters.Instance.GetSkinType(Item.HdPictureGroup, Item.HdPictureName);
                }
                else
                {
                    skinType = GUI3DGlobalParameters.Instance.GetSkinType(Item.PictureGroup, Item.PictureName);
                }
                GUI3DPopupManager.Instance.ShowPopup(ItemInfoPopup, Item.Description, Item.Name, skinType, data);
            }
		}
		else if ((Item is MarketItemInfo) && (((MarketItemInfo)Item).Market))
		{
			// Store purchases show Processing, and OnPurchase closes it with the result. DebugMode
			// skips the reachability check, except for the four special tags, which still take the
			// online check below.
			if (MonoBehaviorSingletonCreate<Shop>.Instance.DebugMode && Item.Tag != "OfferWall" && Item.Tag != "Twitter" && Item.Tag != "Facebook" && Item.Tag != "OpenURL")
			{
                GUI3DPopupManager.Instance.ShowPopup(Processing);
                MonoBehaviorSingletonCreate<Shop>.Instance.Purchase(Item.Id, OnPurchase);
			}
			else
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					GUI3DPopupManager.Instance.ShowPopup(Processing);
                    MonoBehaviorSingletonCreate<Shop>.Instance.Purchase(Item.Id, OnPurchase);
				}
				else
				{
					GUI3DPopupManager.Instance.ShowPopup(Error, "Internet connection unavailable", "Error");
				}
			}
        }
		else
		{
            // The buy popup receives the item and this cell's PageSlider as data, and
            // OnCloseBuyPopup completes the purchase when the popup closes.
            object[] data = new object[] { Item, PageSlider };
            GUI3DSkinType skinType;
            if (Item.HdPictureGroup != null && Item.HdPictureGroup != string.Empty && Item.HdPictureName != null && Item.HdPictureName != string.Empty)
            {
                skinType = GUI3DGlobalParameters.Instance.GetSkinType(Item.HdPictureGroup, Item.HdPictureName);
            }
            else
            {
                skinType = GUI3DGlobalParameters.Instance.GetSkinType(Item.PictureGroup, Item.PictureName);
            }
            GUI3DPopupManager.Instance.ShowPopup(BuyPopup, Item.Description, Item.Name, skinType, OnCloseBuyPopup, data);
		}
    }


    private void OnConfirmTwitter(GUI3DPopupManager.PopupResult res)
    {
        if (res == GUI3DPopupManager.PopupResult.Yes)
        {
        }
    }

    /// <summary>
    /// On Yes, shows Processing and starts the Facebook chain; one of the later steps in that chain
    /// closes the Processing popup.
    /// </summary>
    private void OnConfirmFacebook(GUI3DPopupManager.PopupResult res)
    {
        if (res == GUI3DPopupManager.PopupResult.Yes)
        {
            GUI3DPopupManager.Instance.ShowPopup(Processing);
            StartFacebook();
        }
    }

    /// <summary>
    /// Casts Item to MarketItemInfo, so this handler only works for market items. The purchase that
    /// follows reports through OnPurchase, which closes the Processing popup.
    /// </summary>
    private void OnConfirmURL(GUI3DPopupManager.PopupResult res)
    {
        if (res == GUI3DPopupManager.PopupResult.Yes)
        {
            GUI3DPopupManager.Instance.ShowPopup(Processing);
            Application.OpenURL(((MarketItemInfo)Item).Url);
            MonoBehaviorSingletonCreate<Shop>.Instance.Purchase(Item.Id, OnPurchase);
        }
    }

	/// <summary>
	/// Rebuilds every widget from Item and shop state, so it can run again at any time. A null Item
	/// leaves the cell as it was.
	/// </summary>
	public override void Refresh()
	{
        if(Item == null)
		{
			return;
		}

		// These three are cleared first because only some branches below set them again; otherwise
		// values from an earlier state would linger.
		if (UpgradeCounter != null)
		{
			UpgradeCounter.Text = string.Empty;
		}
		
		if (FreeText != null)
		{
			FreeText.Text = string.Empty;
		}
		
		if (DiscountIcon != null)
		{
			DiscountIcon.SetVisible(false);
		}

		if (Name != null)
		{
			// A locked item's name stays blank unless the item is enabled, equipped or already
			// bought in the shop.
			if (Item.Enabled || Item.Equipped || MonoBehaviorSingletonCreate<Shop>.Instance.HasPurchasedItem(Item.Id))
			{
				Name.SetText(Item.Name);
			}
			else
			{
				Name.SetText(string.Empty);
			}
		}

        // Uses the HD picture only if OnRefreshAssets has already loaded it for the active page.
        SetIcon(showHd);

		if (Button != null)
		{
			Button.SetVisible(true);
		}

        // Coming-soon state: only the plain Background and the ComingSoon marker stay visible, and
        // every price and status widget is hidden.
        if (Item.ComingSoon)
        {
            if (PurchasedIcon != null)
            {
                PurchasedIcon.SetVisible(false);
            }
			if (Background != null)
			{
				Background.SetVisible(true);
			}
			if (EquippedFrame != null)
			{
				EquippedFrame.SetVisible(false);
			}
			if (EquippedBackground != null)
			{
				EquippedBackground.SetVisible(false);
			}
			if (UseBackground != null)
			{
				UseBackground.SetVisible(false);
			}
            if (UnequipBackground != null)
            {
                UnequipBackground.SetVisible(false);
            }
			if (SelectBackground != null)
			{
				SelectBackground.SetVisible(false);
			}
			if (PriceBackground != null)
			{
				PriceBackground.SetVisible(false);
			}
            if (HardCashPriceBackground != null)
            {
                HardCashPriceBackground.SetVisible(false);
            }
			if (Price != null)
			{
				Price.SetVisible(false);
			}
            if (HardCashPrice != null)
            {
                HardCashPrice.SetVisible(false);
            }
			if (EquippedFrame != null)
			{
				EquippedFrame.SetVisible(false);
			}
			if (EquippedBackground != null)
			{
				EquippedBackground.SetVisible(false);
			}
			if (SelectedFrame != null)
			{
				SelectedFrame.SetVisible(false);
			}
			if (SelectedBackground != null)
			{
				SelectedBackground.SetVisible(false);
			}
            if (UseBackground != null)
            {
                UseBackground.SetVisible(false);
            }
			if (SelectBackground != null)
			{
				SelectBackground.SetVisible(false);
			}
			if (ComingSoon != null)
			{
				ComingSoon.SetVisible(true);
			}
		}
		else if (Item.Purchased || (Item.Enabled && MonoBehaviorSingletonCreate<Shop>.Instance.GetItemPrice(Item) == 0 && !((Item is MarketItemInfo) && (Item as MarketItemInfo).Market && (((MarketItemInfo)Item).PriceDollars != 0f))))
		{
			// Owned or free state. Unlike OnRelease, an item must be Enabled to count as free
			// here. A market item also counts as free when its PriceDollars is 0: a market item
			// with shop price 0 and PriceDollars 0 is drawn as owned, while the same item with
			// PriceDollars 0.99 is drawn for sale. FreeText shows the localized Free! in this
			// state.
			if (FreeText != null)
			{
				FreeText.Text = GUI3DLocalization.Instance.GetText("Shop", "Free!", string.Empty);
			}
			
			// For an equipped item, an Unequippable one shows UnequipBackground; otherwise
			// EquippedFrame marks it.
			if (Item.Equippable && Item.Equipped)
			{
				if (PurchasedIcon != null)
				{
					PurchasedIcon.SetVisible(false);
				}
				if (Background != null)
				{
					Background.SetVisible(false);
				}
				if (EquippedBackground != null)
				{
					EquippedBackground.SetVisible(true);
				}
				if (Item.Unequippable)
				{
					if (EquippedFrame != null)
					{
						EquippedFrame.SetVisible(false);
					}
                    if (UnequipBackground != null)
                    {
                        UnequipBackground.SetVisible(true);
                    }
				}
				else
				{
                    if (UnequipBackground != null)
                    {
                        UnequipBackground.SetVisible(false);
                    }
					if (EquippedFrame != null)
					{
						EquippedFrame.SetVisible(true);
					}
				}
				if (UseBackground != null)
				{
					UseBackground.SetVisible(false);
				}
				if (SelectBackground != null)
				{
					SelectBackground.SetVisible(false);
				}
            }
            else if (Item.Selectable && Item.Selected)
            {
                // Selected items show the selected frame and background instead of the select
                // button.
                if (PurchasedIcon != null)
                {
                    PurchasedIcon.SetVisible(false);
                }
                if (Background != null)
                {
                    Background.SetVisible(false);
                }
                if (SelectedFrame != null)
                {
                    SelectedFrame.SetVisible(true);
                }
                if (SelectedBackground != null)
                {
                    SelectedBackground.SetVisible(true);
                }
                if (UseBackground != null)
                {
                    UseBackground.SetVisible(false);
                }
                if (SelectBackground != null)
                {
                    SelectBackground.SetVisible(false);
                }
            }
			else
			{
                if (PurchasedIcon != null)
                {
                    PurchasedIcon.SetVisible(false);
                }
                if (Background != null)
                {
                    Background.SetVisible(true);
                }
                if (EquippedFrame != null)
                {
                    EquippedFrame.SetVisible(false);
                }
                if (EquippedBackground != null)
                {
                    EquippedBackground.SetVisible(false);
                }
                if (UnequipBackground != null)
                {
                    UnequipBackground.SetVisible(false);
                }
                if (SelectedFrame != null)
                {
                    SelectedFrame.SetVisible(false);
                }
                if (SelectedBackground != null)
                {
                    SelectedBackground.SetVisible(false);
                }
                if (UseBackground != null)
                {
                    // The Use button shows for equippable items only in MainMenu, when
                    // MobMissionManager is not available, or when no mob is active. IsAvailable is
                    // checked before Instance is read.
                    if (Item.Equippable == true && (Loader.GetLevel() == "MainMenu" || !(MobMissionManager.IsAvailable()) || !(MobMissionManager.Instance.IsMobActive)))
                    {
                        UseBackground.SetVisible(true);
                    }
                    else
                    {
                        UseBackground.SetVisible(false);
                    }
                }
                if (SelectBackground != null)
                {
                    // The Select button follows the same level and mob rule as the Use button, but
                    // for selectable items.
                    if (Item.Selectable == true && (Loader.GetLevel() == "MainMenu" || !(MobMissionManager.IsAvailable()) || !(MobMissionManager.Instance.IsMobActive)))
                    {
                        SelectBackground.SetVisible(true);
                    }
                    else
                    {
                        SelectBackground.SetVisible(false);
                    }
                }
			}
			if (ComingSoon != null)
			{
				ComingSoon.SetVisible(false);
			}
			if (PriceBackground != null)
			{
				PriceBackground.SetVisible(false);
			}
            if (HardCashPriceBackground != null)
            {
                HardCashPriceBackground.SetVisible(false);
            }
			if (Price != null)
			{
				Price.SetVisible(false);
			}
            if (HardCashPrice != null)
            {
                HardCashPrice.SetVisible(false);
            }
            // Owned upgradeable items show MaxedOut in place of the purchased marks, but only when
            // a MaxedOut widget exists; without one they take the else branch.
            if (Item.Upgradeable > 0 && (MaxedOut != null))
            {
				if (PurchasedIcon != null)
				{
					PurchasedIcon.SetVisible(false);
				}
				MaxedOut.SetVisible(true);
				if (Purchased != null)
				{
					Purchased.SetVisible(false);
				}
			}
			else
			{
				if (PurchasedIcon != null)
				{
					PurchasedIcon.SetVisible(true);
				}
				if (MaxedOut != null)
				{
					MaxedOut.SetVisible(false);
				}
				if (Purchased != null)
				{
					// The Purchased label shows only for items with a nonzero shop price, so free
					// items get the icon without the label.
					Purchased.SetVisible(MonoBehaviorSingletonCreate<Shop>.Instance.GetItemPrice(Item) != 0); ;
				}
			}
            
            if (CoinIcon != null)
            {
                CoinIcon.SetVisible(false);
            }
            if (HardCashIcon != null)
            {
                HardCashIcon.SetVisible(false);
            }
		}
		else
		{
			// For-sale or locked state; the price widgets are chosen below from the currency and
			// the item's Enabled flag.
			if (PurchasedIcon != null)
			{
				PurchasedIcon.SetVisible(false);
			}
			if (ComingSoon != null)
			{
				ComingSoon.SetVisible(false);
			}
			if (Background != null)
			{
				Background.SetVisible(true);
			}
			if (EquippedFrame != null)
			{
				EquippedFrame.SetVisible(false);
			}
			if (EquippedBackground != null)
			{
				EquippedBackground.SetVisible(false);
			}
			if (UnequipBackground != null)
			{
				UnequipBackground.SetVisible(false);
			}
			if (SelectedFrame != null)
			{
				SelectedFrame.SetVisible(false);
			}
			if (SelectedBackground != null)
			{
				SelectedBackground.SetVisible(false);
			}
			if (UseBackground != null)
			{
				UseBackground.SetVisible(false);
			}
			if (SelectBackground != null)
			{
				SelectBackground.SetVisible(false);
			}
			// The background and text for the price are picked in the currency branch and then
			// made visible together after it.
			GUI3DObject priceBackGround = null;
			GUI3DText priceText = null;
			if (Item.Enabled)
			{
				if (Button != null)
				{
					Button.SetVisible(true);
				}
				// Hard-cash prices prefer the hard-cash background, text and icon, and fall back
				// to the coin ones when the prefab lacks them. For example, with HardCashPrice
				// unset, the price is written into Price.
				if (Item.HardCash)
                {
					if (PriceBackground != null)
					{
						PriceBackground.SetVisible(false);
					}
					if (Price != null)
					{
						Price.SetVisible(false);
					}
                    if (HardCashPriceBackground != null)
                    {
                        priceBackGround = HardCashPriceBackground;
                    }
                    else
                    {
                        priceBackGround = PriceBackground;
                    }
                    if (HardCashPrice != null)
                    {
                        priceText = HardCashPrice;
                    }
                    else
                    {
                        priceText = Price;
                    }
                    if (HardCashIcon != null)
                    {
                        HardCashIcon.SetVisible(true);
                    }
                    else if (CoinIcon != null)
                    {
                        CoinIcon.SetVisible(true);
                    }
				}
                else
                {
					if (HardCashPriceBackground != null)
					{
						HardCashPriceBackground.SetVisible(false);
					}
					if (HardCashPrice != null)
					{
						HardCashPrice.SetVisible(false);
					}
					if (CoinIcon != null)
					{
						CoinIcon.SetVisible(true);
					}
					if (HardCashIcon != null)
					{
						HardCashIcon.SetVisible(false);
					}
                    priceBackGround = PriceBackground;
                    priceText = Price;
                }
				if (priceBackGround != null)
				{
                    priceBackGround.SetVisible(true);
				}
				if (priceText != null)
				{
                    priceText.SetVisible(true);
					// Market items show the store's LocalCurrencyPrice string unchanged; all other
					// items show the shop price formatted by StringUtil.FormatNumbers.
					if (Item is MarketItemInfo && ((MarketItemInfo)Item).Market)
					{
                        priceText.Text = ((MarketItemInfo)Item).LocalCurrencyPrice;
					}
					else
					{
                        priceText.SetText(StringUtil.FormatNumbers(MonoBehaviorSingletonCreate<Shop>.Instance.GetItemPrice(Item)));
					}
				}
				if (MaxedOut != null)
			{
					MaxedOut.SetVisible(false);
				}
				if (Purchased != null)
				{
					Purchased.SetVisible(false);
				}
                // The discount badge appears only for an unexpired current sale on this item's Id,
                // and only when the icon and both texts exist. A discount of 30 reads 30%.
                if (SalesManager.Instance != null && SalesManager.Instance.CurrentSale != null && !SalesManager.Instance.CurrentSale.HasExpired() && SalesManager.Instance.CurrentSale.itemId == Item.Id && this.DiscountIcon != null && this.PercentText != null && this.OffText != null)
                {
                    this.DiscountIcon.SetVisible(true);
                    this.PercentText.Text = SalesManager.Instance.CurrentSale.discount + "%";
                    this.OffText.Text = GUI3DLocalization.Instance.GetText("Shop", "off");
                }
			}
			else
			{
				// Items that are not enabled hide the button, the price texts, the backgrounds and
				// both currency icons.
				if (Button != null)
				{
					Button.SetVisible(false);
				}
				if (PriceBackground != null)
				{
					PriceBackground.SetVisible(false);
				}
				if (Price != null)
				{
					Price.SetVisible(false);
				}
                if (HardCashPriceBackground != null)
                {
                    HardCashPriceBackground.SetVisible(false);
                }
				if(PriceBackground != null)
				{
					PriceBackground.SetVisible(false);
				}
                if (HardCashPrice != null)
                {
                    HardCashPrice.SetVisible(false);
                }
                if (Price != null)
                {
                    Price.SetVisible(false);
                }
				if (HardCashIcon != null)
				{
					HardCashIcon.SetVisible(false);
				}
				if (CoinIcon != null)
				{
					CoinIcon.SetVisible(false);
				}
			}
		}
		
		// Upgrade pips: with Upgradeable 5 and Upgrades 2, the first loop hides indices 4, 3 and 2
		// and the second shows 0 and 1. Upgrades must therefore hold at least Upgradeable entries.
		if (Item.Upgradeable > 0)
		{
			if (Upgrades != null)
			{
				for (int i = (Item.Upgradeable - 1); i >= Item.Upgrades; i--)
				{
					Upgrades[i].SetVisible(false);
				}
				for (int i = 0; i < Item.Upgrades; i++)
				{
					Upgrades[i].SetVisible(true);
				}
			}
			if (UpgradeContainer != null)
			{
				UpgradeContainer.SetVisible(true);
			}
			if (UpgradeCounter != null)
			{
				// The counter shows the shop's upgrade value truncated to an int, for example x3.
				// It stays empty for values of 1 or less, or when ShowCounter is off.
				int upgrades = (int) MonoBehaviorSingletonCreate<Shop>.Instance.GetItemUpgradeVal(Item.Id, 0);
				if (Item.ShowCounter && upgrades > 1)
				{
					UpgradeCounter.Text = "x" + upgrades;
				}
				else
				{
					UpgradeCounter.Text = string.Empty;
				}
			}
		}
		else
		{
			// Items that are not upgradeable hide every pip and the container; the counter was
			// already cleared at the start of Refresh.
			if (Upgrades != null && Upgrades.Length > 0)
			{
				foreach (GUI3DObject item in Upgrades)
				{
					item.SetVisible(false);
				}
			}
			if (UpgradeContainer != null)
			{
				UpgradeContainer.SetVisible(false);
			}
		}

		// Consumables show their count on a stamp: a Count of 5 reads x5, and 99 or more reads +.
		if (Item.Consumable)
		{
			if (ConsumableCount != null)
			{
				if (Item.Count < 99)
				{
					ConsumableCount.Text = "x" + Item.Count;
				}
				else
				{
					ConsumableCount.Text = "+";
				}
			}
			
			if (Stamp != null)
			{
				Stamp.SetVisible(true);
			}
		}
		else
		{
			if (ConsumableCount != null)
			{
				ConsumableCount.Text = string.Empty;
			}

            if (Stamp != null)
            {
            	Stamp.SetVisible(false);
            }
		}
	}
	
	/// <summary>
	/// Defers to the base page activation; HD art arrives separately through OnRefreshAssets.
	/// </summary>
	protected override void OnActivePage()
    {
        base.OnActivePage();
    }

    /// <summary>
    /// Loads the HD picture when the item has one and records that in showHd. showHd is set even if
    /// SetIcon falls back to standard art on LOW quality.
    /// </summary>
    protected override void OnRefreshAssets()
    {
        if (Item == null)
        {
            return;
        }
        if (Item.HdPictureGroup != null && Item.HdPictureGroup != string.Empty && Item.HdPictureName != null && Item.HdPictureName != string.Empty)
        {
            showHd = true;
            SetIcon(true);
        }
        else
        {
            SetIcon(false);
        }
    }

    /// <summary>
    /// Reverses OnRefreshAssets when the page leaves view: the icon goes back to standard art, the
    /// HD skin's volatile texture is cleared and the icon skin is set to None, and any blink is
    /// stopped.
    /// </summary>
    protected override void OnInactivePage()
    {
        base.OnInactivePage();

        if (Item == null)
        {
            return;
        }

        SetIcon(false);
        if (showHd == true && Item.HdPictureGroup != null && Item.HdPictureGroup != string.Empty && Item.HdPictureName != null && Item.HdPictureName != string.Empty)
        {
            GUI3DSkin skin = GUI3DGlobalParameters.Instance.GetSkin(Item.HdPictureGroup, Item.HdPictureName);
            if (skin != null)
            {
                GUI3DGlobalParameters.Instance.ClearVolatileTexture(skin);
                Icon.Skin = GUI3DSkinType.None;
            }
            showHd = false;
        }
        DisableBlink();
    }
	
	/// <summary>
	/// Draws the item picture on Icon with the item's flip, rotation, scale, tint and offset. hiRes
	/// asks for HD art, but LOW quality always forces the standard picture.
	/// </summary>
	private void SetIcon(bool hiRes)
	{
        if (Item == null)
        {
            return;
        }
        if (Icon != null)
		{
			Icon.InvertHorizontalUV = (Item.InvertH);
			Icon.ObjectSize = Vector2.zero;
            if (QualityManager.GetQuality() == Quality.LOW)
            {
                hiRes = false;
            }
            GUI3DSkinType skinType;
            if (hiRes && Item.HdPictureGroup != null && Item.HdPictureGroup != string.Empty && Item.HdPictureName != null && Item.HdPictureName != string.Empty)
            {
                skinType = GUI3DGlobalParameters.Instance.GetSkinType(Item.HdPictureGroup, Item.HdPictureName);
            }
            else
            {
                skinType = GUI3DGlobalParameters.Instance.GetSkinType(Item.PictureGroup, Item.PictureName);
            }
            // Rotation is in degrees around the z axis; 0 resets the icon to no rotation.
            if (Item.Rotation != 0)
            {
                Icon.transform.localRotation = Quaternion.AngleAxis(Item.Rotation, Vector3.forward);
            }
            else
            {
                Icon.transform.localRotation = Quaternion.identity;
            }
            // Scale is a percentage applied on all three axes: 50 gives 0.5, and 0 means the
            // default size of 1.
            if (Item.Scale != 0)
            {
                Icon.transform.localScale = new Vector3(Item.Scale / 100f, Item.Scale / 100f, Item.Scale / 100f);
            }
            else
            {
                Icon.transform.localScale = Vector3.one;
            }
            // Items that are neither enabled nor bought are drawn black. DuplicateMaterial is set
            // along with that tint and cleared again for the white case.
            if (!Item.Enabled && !Item.Purchased)
            {
                Icon.color = Color.black;
                Icon.DuplicateMaterial = true;
            }
            else
            {
                Icon.color = Color.white;
                Icon.DuplicateMaterial = false;
            }
			Icon.RefreshMaterial(skinType);
            // The position starts from iconPosition on every call, so OffsetX and OffsetY never
            // build up across refreshes; offsets of 4 and -2 always give the base plus (4, -2).
            Vector3 position = iconPosition;
            position.x += Item.OffsetX;
            position.y += Item.OffsetY;
            Icon.transform.localPosition = position;
		}
	}

	/// <summary>
	/// On Yes, buys the item unless it is already owned, then equips or selects it if EquipOnBuy
	/// allows. Refresh runs for every result, Yes or not.
	/// </summary>
	private void OnCloseBuyPopup(GUI3DPopupManager.PopupResult result)
	{
		if(result == GUI3DPopupManager.PopupResult.Yes)
		{
			// Purchase is called only for unowned items, because of short-circuit evaluation. A
			// false result is treated as not having enough money.
			if (!Item.Purchased && !MonoBehaviorSingletonCreate<Shop>.Instance.Purchase(Item.Id))
			{
				GUI3DPopupManager.Instance.ShowPopup(NotEnoughMoneyPopup, OnCloseNotEnoughMoney);
			}
			else if (Loader.GetLevel() == "MainMenu" || !(MobMissionManager.IsAvailable()) || !(MobMissionManager.Instance.IsMobActive))
			{
				// Item.Purchased is checked again, so nothing is equipped or selected unless the
				// item is owned after the purchase.
				if (Item.Equippable && this.EquipOnBuy && Item.Purchased)
				{
				    MonoBehaviorSingletonCreate<Shop>.Instance.Equip(Item);
                    if (ExecuteBackTransitionOnSelect)
                    {
                        GUI3DManager.Instance.ExecuteTransition(BackTransition);
                    }
				}
                else if (Item.Selectable && this.EquipOnBuy && Item.Purchased)
                {
                    MonoBehaviorSingletonCreate<Shop>.Instance.Select(Item);
                    if (ExecuteBackTransitionOnSelect)
                    {
                        GUI3DManager.Instance.ExecuteTransition(BackTransition);
                    }
                }
			}
        }
        Refresh();
	}


	/// <summary>
	/// On Yes, reuses the shop GUI if it is active or activates it, then switches its tab control
	/// to MoneyTab. A missing tab control is only logged.
	/// </summary>
	private void OnCloseNotEnoughMoney(GUI3DPopupManager.PopupResult result)
	{
		if (result == GUI3DPopupManager.PopupResult.Yes)
		{
			GUI3D gui = null;

			if (GUI3DManager.Instance.IsActive(ShopGUI))
			{
				gui = GUI3DManager.Instance.GetGUI(ShopGUI);
			}
			else
			{
				gui = GUI3DManager.Instance.Activate(ShopGUI, true, true);
			}
			
			GUI3DTabControl tabControl = gui.GetComponentInChildren<GUI3DTabControl>();
			if (tabControl != null)
			{
				tabControl.SwitchToTab(MoneyTab);
			}
			else
			{
				Debug.Log("Can't find TabControl");
			}
		}
	}

	/// <summary>
	/// Closes the current popup (normally Processing) with Yes on success and No otherwise. On
	/// Error, the text shown is a fixed message, and the incoming error value is not used.
	/// </summary>
	private void OnPurchase(ShopBase<Shop>.PurchaseResult res, string error)
	{
        if (res == ShopBase<Shop>.PurchaseResult.Success)
		{
			GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Yes);
		}
		else if (res == ShopBase<Shop>.PurchaseResult.Error)
		{
			GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
            error = "The operation could not be completed";
			GUI3DPopupManager.Instance.ShowPopup(Error, error, "Error");
        }
        else
        {
			GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
		};
    }

    /// <summary>
    /// Both blink methods reset the scale to 1, so switching the pulse on or off never leaves the
    /// cell resized.
    /// </summary>
    public void EnableBlink()
    {
        blinking = true;
        transform.localScale = Vector3.one;
    }

    public void DisableBlink()
    {
        blinking = false;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// PingPong over a length of 0.25 at rate 0.5 rises from 0.875 to 1.125 in 1 second and falls
    /// back in the next, a 2-second cycle. Real time is used, so a timeScale of 0 does not stop the
    /// pulse, and z scale stays 1.
    /// </summary>
    public void Update()
    {
        if (blinking)
        {
            const float blinkRate = 0.5f;
            const float minScale = 1.0f - 0.5f / 4;
            const float maxScale = 1.125f;
            float scale = minScale +
                Mathf.PingPong(Time.realtimeSinceStartup * blinkRate, maxScale - minScale);
            transform.localScale = new Vector3(scale, scale, 1.0f);
        }
    }

    /// <summary>
    /// Asks ServerDate for the current date and continues in OnFBCheckDate.
    /// </summary>
    private void StartFacebook()
    {
         ServerDate.Instance.GetServerDate(OnFBCheckDate);
    }

    /// <summary>
    /// Continues only when the server date is DateTime.MinValue or within 2 whole days of the local
    /// UTC clock. A gap of 2 days 20 hours gives Days 2 and passes; a gap of 3 days closes the
    /// popup and shows an Error.
    /// </summary>
    private void OnFBCheckDate(DateTime date)
    {
         DateTime dt = new DateTime(DateTime.UtcNow.Ticks, DateTimeKind.Utc);
         if (date == DateTime.MinValue || Mathf.Abs((dt - date).Days) <= 2)
         {
             Debug.Log("Checking if Facebook is logged in...");

             if(SolnoLioSocial.Instance.IsFacebookLoggedIn() == false)
             {
                 Debug.Log("Facebook is not logged in...");
                 // The login handlers are attached before LoginFacebook is called. FacebookPost or
                 // OnFacebookLoginFailed later detaches both of them.
                 SolnoLioSocial.fbLoginDidSucceedEvent += FacebookPost;
                 SolnoLioSocial.fbLoginDidFailEvent += OnFacebookLoginFailed;

                 Debug.Log("Showing Facebook login dialog...");
                 SolnoLioSocial.Instance.LoginFacebook();
             }
             else
             {
                 Debug.Log("Facebook already logged in...");
                 FacebookPost();
             }
         }
         else
         {
             GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
             GUI3DPopupManager.Instance.ShowPopup(Error, "It's too soon to tweet now, try again later!", "Error");
         }
    }

    /// <summary>
    /// Swaps the login handlers for the request handlers, then posts a localized message picked at
    /// random from entries 0 to 4, with one of three images numbered 1 to 3.
    /// </summary>
    private void FacebookPost()
    {
        SolnoLioSocial.fbLoginDidSucceedEvent -= FacebookPost;
        SolnoLioSocial.fbLoginDidFailEvent -= OnFacebookLoginFailed;

        SolnoLioSocial.fbRequestSucceededEvent += OnFacebookPost;
        SolnoLioSocial.fbRequestFailedEvent += OnFacebookPostFailed;

        Debug.Log("Posting on Facebook...");
        int randomAction = UnityEngine.Random.Range(0, 5);
        string comment = string.Empty;
        string post = string.Empty;
        // The FacebookPost localization table is loaded before GetText reads an entry from it,
        // with the post string as its argument.
        GUI3DLocalization.Instance.Load("FacebookPost");

        post = "https://play.google.com/store/apps/details?id=com.telvenia.skiingfred";
        comment = GUI3DLocalization.Instance.GetText("FacebookPost", randomAction, post);

        int randomLog = UnityEngine.Random.Range(1, 4);
        string logo = "http://images.example/skiingfred/facebookimages/skf" + randomLog + ".png";
        SolnoLioSocial.Instance.PostFacebookMessage(comment, "Skiing Fred", comment, "Skiing Fred", logo, post);
    }

    /// <summary>
    /// Detaches both login handlers, closes the Processing popup and reports the failure in the
    /// Error popup.
    /// </summary>
    private void OnFacebookLoginFailed(string error)
    {
        SolnoLioSocial.fbLoginDidSucceedEvent -= FacebookPost;
        SolnoLioSocial.fbLoginDidFailEvent -= OnFacebookLoginFailed;
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
        GUI3DPopupManager.Instance.ShowPopup(Error, "Login to Facebook has failed...", "Error");
        Debug.Log("Login on Facebook failed...");
    }

    /// <summary>
    /// On a successful post, detaches both request handlers and stores today's local date in
    /// LastFacebookDate. It then grants the item through Purchase with OnPurchase and closes the
    /// current popup with No.
    /// </summary>
    private void OnFacebookPost()
    {
        SolnoLioSocial.fbRequestSucceededEvent -= OnFacebookPost;
        SolnoLioSocial.fbRequestFailedEvent -= OnFacebookPostFailed;
        PlayerAccount.GameData.LastFacebookDate = DateTime.Now.Date;
        MonoBehaviorSingletonCreate<Shop>.Instance.Purchase(Item.Id, OnPurchase);
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);

        Debug.Log("Posting on Facebook successful...");
    }

    /// <summary>
    /// Detaches both request handlers and replaces the Processing popup with an Error popup.
    /// </summary>
    private void OnFacebookPostFailed(string error)
    {
        SolnoLioSocial.fbRequestSucceededEvent -= OnFacebookPost;
        SolnoLioSocial.fbRequestFailedEvent -= OnFacebookPostFailed;
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
        GUI3DPopupManager.Instance.ShowPopup(Error, "Facebook post failed...", "Error");
        Debug.Log("Posting on Facebook failed...");
    }
}
