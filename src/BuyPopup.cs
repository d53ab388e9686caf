/*
 * The popup that buys an item: AvatarItem opens it by name and shows the item's price in it;
 * ShopItem and DailyOfferButton open it with the item as its first parameter, whose price it
 * shows when opened. With BuyOnYes (the daily offer's popup, whose opener only uses the item once
 * it is bought) a Yes buys the item before the opener is told, or shows NotEnoughMoneyPopup.
 */
using UnityEngine;

public class BuyPopup : MonoBehaviour
{
	public GUI3DText Price;
	public bool BuyOnYes;
	public string NotEnoughMoneyPopup;

	private GUI3DPopup popup;
	private ItemInfo item;

	void OnEnable()
	{
		if (popup == null)
		{
			popup = GetComponent<GUI3DPopup>();
			popup.CloseEvent += OnClose;
		}
		item = popup.Params.Length > 0 ? popup.Params[0] as ItemInfo : null;
		if (item != null && Price != null)
		{
			Price.SetText(StringUtil.FormatNumbers(Shop.Instance.GetItemPrice(item)));
		}
	}

	void OnClose(GUI3DPopupManager.PopupResult result)
	{
		if (BuyOnYes && item != null && result == GUI3DPopupManager.PopupResult.Yes && !item.Purchased && !Shop.Instance.Purchase(item.Id))
		{
			GUI3DPopupManager.Instance.ShowPopup(NotEnoughMoneyPopup);
		}
	}
}
