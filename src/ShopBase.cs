/*
 * The shop's machinery, for a singleton shop T that derives from it (Shop). OnInit of T loads the
 * catalogue with AddItems from the XML files of Resources/Shop/Def (see ItemInfo). What the
 * player owns lives in the player's game data (PlayerAccount.GameData): Purchase takes the price
 * in skullies or bucks and adds the item, an upgrade level, one more of a consumable or a pack of
 * currency; ConsumeItem uses one up; AddItemToInventory gives an item for free. Prices follow the
 * game data's price multiplier and the running daily sale. Market items are sold for real money
 * through the store plug-in (GoogleIAB), which also restores earlier purchases.
 *
 * Equip puts an item in its slot (a gear's tag, else the item's type: "Character", "Snowboard",
 * "Hat", ...), Select does the same for selectable items ("World"); both are kept in the player
 * prefs and read back with LoadCurrentEquip and LoadCurrentSelect. Listeners are told of each
 * change and of each refresh; ClearListeners forgets them all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class ShopBase<T> : MonoBehaviorSingletonCreate<T> where T : ShopBase<T>
{
	public enum PurchaseResult
	{
		Success,
		Error,
		Cancelled
	}

	public delegate void OnPurchase(PurchaseResult res, string error);
	public delegate void OnPurchaseEvent(ItemInfo item, bool isPurchase);
	public delegate void OnRefreshEvent();
	public delegate void OnEquipEvent(ItemInfo item);
	public delegate void OnUnequipEvent(ItemInfo item, bool equipNext);
	public delegate void OnSelectEvent(ItemInfo item);
	public delegate void OnUnselectEvent(ItemInfo item);

	private const string EQUIP_PREFS_KEY = "ShopEquip_";
	private const string SELECT_PREFS_KEY = "ShopSelect_";

	/// <summary>
	/// A market item is bought without the connection check (ShopItem).
	/// </summary>
	public bool DebugMode = false;

	/// <summary>
	/// An item was bought (isPurchase) or given (not isPurchase).
	/// </summary>
	public event OnPurchaseEvent PurchaseSuccessEvent;

	protected Dictionary<string, ItemInfo> equippedItems = new Dictionary<string, ItemInfo>();
	protected Dictionary<string, ItemInfo> selectedItems = new Dictionary<string, ItemInfo>();

	private List<ItemInfo> items = new List<ItemInfo>();
	private Dictionary<int, ItemInfo> itemsById = new Dictionary<int, ItemInfo>();

	private List<OnRefreshEvent> refreshListeners = new List<OnRefreshEvent>();
	private List<OnEquipEvent> equipListeners = new List<OnEquipEvent>();
	private List<OnUnequipEvent> unequipListeners = new List<OnUnequipEvent>();
	private List<OnSelectEvent> selectListeners = new List<OnSelectEvent>();
	private List<OnUnselectEvent> unselectListeners = new List<OnUnselectEvent>();

	private bool initialized;
	private bool storeStarted;
	private MarketItemInfo pendingItem;
	private OnPurchase pendingCallback;
	private bool restoring;
	private Action restoreSuccess;
	private Action<string> restoreError;

	#region Life cycle
	protected override void Initialize()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		DontDestroyOnLoad(gameObject);

		OnInit();
		RefreshItems();
	}

	protected override void Destroy()
	{
		Teardown();
	}

	/// <summary>
	/// Fills the catalogue and loads the equipment; the shop's own part of Initialize.
	/// </summary>
	protected virtual void OnInit()
	{
	}

	/// <summary>
	/// Forgets the shop: its catalogue, equipment, listeners and store state. The object is
	/// destroyed, so the next use makes a new shop that reads the player's data again.
	/// </summary>
	public static void Dispose()
	{
		if (!IsAvailable())
		{
			return;
		}
		T shop = Instance;
		shop.Teardown();
		UnityEngine.Object.Destroy(shop.gameObject);
	}

	private void Teardown()
	{
		StopStore();
		ClearListeners();
		PurchaseSuccessEvent = null;
		items.Clear();
		itemsById.Clear();
		equippedItems.Clear();
		selectedItems.Clear();
		pendingItem = null;
		pendingCallback = null;
		restoring = false;
		restoreSuccess = null;
		restoreError = null;
		initialized = false;
	}
	#endregion

	#region Catalogue
	/// <summary>
	/// Adds the items of an XML file of Resources (path without extension): a root element
	/// holding one &lt;item&gt; element per item, read as a TI. An item whose id is already
	/// known replaces the earlier one.
	/// </summary>
	protected void AddItems<TI>(string path) where TI : ItemInfo
	{
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Shop catalogue not found: " + path);
			return;
		}

		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(asset.text);
		}
		catch (XmlException e)
		{
			Debug.LogError("Shop catalogue " + path + " is not XML: " + e.Message);
			return;
		}

		XmlSerializer serializer = new XmlSerializer(typeof(TI), new XmlRootAttribute("item"));
		foreach (XmlNode node in doc.DocumentElement.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element || node.Name != "item")
			{
				continue;
			}

			TI item;
			try
			{
				using (StringReader reader = new StringReader(node.OuterXml))
				{
					item = (TI)serializer.Deserialize(reader);
				}
			}
			catch (InvalidOperationException e)
			{
				Debug.LogError("Shop catalogue " + path + ": bad item " + node.OuterXml + ": " + e.Message);
				continue;
			}

			ItemInfo old;
			if (itemsById.TryGetValue(item.Id, out old))
			{
				items.Remove(old);
			}
			items.Add(item);
			itemsById[item.Id] = item;
		}
	}

	public ItemInfo GetItem(int id)
	{
		ItemInfo item;
		if (itemsById.TryGetValue(id, out item))
		{
			return item;
		}
		return null;
	}

	/// <summary>
	/// The items of a type, in the catalogue's order.
	/// </summary>
	public ItemInfo[] GetItemsByType(string type)
	{
		List<ItemInfo> found = new List<ItemInfo>();
		foreach (ItemInfo item in items)
		{
			if (item.Type == type)
			{
				found.Add(item);
			}
		}
		return found.ToArray();
	}

	/// <summary>
	/// Whether the shop offers the item now: a hidden item only once it is owned.
	/// </summary>
	protected virtual bool IsItemAvailable(ItemInfo item)
	{
		if (item == null)
		{
			return false;
		}
		return !item.HiddenItem || PlayerAccount.GameData.IsItemPurchased(item.Id);
	}

	/// <summary>
	/// Tells again which items are offered, and every refresh listener.
	/// </summary>
	public void RefreshItems()
	{
		foreach (ItemInfo item in items)
		{
			item.Enabled = IsItemAvailable(item);
		}
		RaiseRefresh();
	}
	#endregion

	#region Prices
	/// <summary>
	/// What the item, or its next upgrade level, costs now in its currency: the catalogue's
	/// price times the price multiplier, less the running sale's discount on it.
	/// </summary>
	public int GetItemPrice(ItemInfo item)
	{
		if (item == null)
		{
			return 0;
		}

		int price = item.Price;
		if (item.Upgradeable > 0)
		{
			int level = item.Upgrades;
			if (level >= item.Upgradeable)
			{
				return 0;
			}
			switch (level)
			{
			case 0:
				price = item.Price;
				break;
			case 1:
				price = item.Price2;
				break;
			case 2:
				price = item.Price3;
				break;
			default:
				price = item.Price4;
				break;
			}
		}

		if (IsMarketItem(item))
		{
			return price;
		}

		float multiplier = PlayerAccount.GameData.Percent;
		if (multiplier <= 0f)
		{
			multiplier = 1f;
		}
		float value = price * multiplier;

		DailyOfferInfo sale = MonoBehaviorSingletonCreate<SalesManager>.Instance.CurrentSale;
		if (sale != null && !sale.HasExpired() && sale.itemId == item.Id)
		{
			value = value * (100 - sale.discount) / 100f;
		}

		return Mathf.Max(0, Mathf.RoundToInt(value));
	}

	/// <summary>
	/// The item's value at the upgrade level bought, or def when there is no such item.
	/// </summary>
	public float GetItemUpgradeVal(int id, float def)
	{
		ItemInfo item = GetItem(id);
		if (item == null)
		{
			return def;
		}
		return item.GetUpgradeValue();
	}

	/// <summary>
	/// Whether the player has the cash that the item costs now.
	/// </summary>
	public bool CheckMoney(int id)
	{
		ItemInfo item = GetItem(id);
		if (item == null)
		{
			return false;
		}
		return HasCashFor(item, true, true);
	}

	/// <summary>
	/// How many offered items of a type and tag (null or empty for any) the player can buy
	/// with the cash he has, counting those priced in skullies and in bucks as asked.
	/// </summary>
	public int CanPurchaseItemsCount(string type = null, string tag = null, bool includeSoftCash = true, bool includeHardCash = true)
	{
		int count = 0;
		foreach (ItemInfo item in items)
		{
			if (!string.IsNullOrEmpty(type) && item.Type != type)
			{
				continue;
			}
			if (!string.IsNullOrEmpty(tag) && item.Tag != tag)
			{
				continue;
			}
			if (CanBuyWithCash(item, includeSoftCash, includeHardCash))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Whether some offered item can be bought with the bucks the player has.
	/// </summary>
	public bool CanPurchaseItemsHardCash()
	{
		return CanPurchaseItemsCount(null, null, false, true) > 0;
	}

	/// <summary>
	/// Whether some offered item can be bought with the skullies the player has.
	/// </summary>
	public bool CanPurchaseItemsSoftCash()
	{
		return CanPurchaseItemsCount(null, null, true, false) > 0;
	}

	private bool CanBuyWithCash(ItemInfo item, bool includeSoftCash, bool includeHardCash)
	{
		if (!item.Enabled || item.ComingSoon || item.HiddenItem || item.Purchased || IsMarketItem(item))
		{
			return false;
		}
		if (GetItemPrice(item) <= 0)
		{
			return false;
		}
		return HasCashFor(item, includeSoftCash, includeHardCash);
	}

	private bool HasCashFor(ItemInfo item, bool includeSoftCash, bool includeHardCash)
	{
		int price = GetItemPrice(item);
		if (item.HardCash)
		{
			return includeHardCash && PlayerAccount.GameData.PlayerHardCash >= price;
		}
		return includeSoftCash && PlayerAccount.GameData.PlayerSoftCash >= price;
	}

	private static bool IsMarketItem(ItemInfo item)
	{
		return item is MarketItemInfo && ((MarketItemInfo)item).Market;
	}
	#endregion

	#region Purchases
	/// <summary>
	/// Buys an item. One priced in skullies or bucks is paid and given at once; false when the
	/// player can't pay it or can't have more of it, and then cb is not called. A market item
	/// goes through the store, which answers through cb.
	/// </summary>
	public bool Purchase(int id, OnPurchase cb = null)
	{
		ItemInfo item = GetItem(id);
		if (item == null)
		{
			Debug.LogError("Shop: no item " + id + " to purchase");
			return false;
		}

		if (IsMarketItem(item))
		{
			return PurchaseFromStore((MarketItemInfo)item, cb);
		}

		if (item.Purchased)
		{
			return false;
		}

		int price = GetItemPrice(item);
		if (!HasCashFor(item, true, true))
		{
			return false;
		}

		GameData gameData = PlayerAccount.GameData;
		if (price > 0)
		{
			if (item.HardCash)
			{
				gameData.PlayerHardCash -= price;
			}
			else
			{
				gameData.PlayerSoftCash -= price;
			}
		}

		GiveItem(item, 1);
		gameData.Save();
		OnItemAdded(item, true);

		if (cb != null)
		{
			cb(PurchaseResult.Success, string.Empty);
		}
		return true;
	}

	/// <summary>
	/// Gives items for free: count more of a consumable, count upgrade levels of an upgradeable
	/// item, or the item itself; save writes the game data at once.
	/// </summary>
	public void AddItemToInventory(int id, int count, bool save)
	{
		ItemInfo item = GetItem(id);
		GameData gameData = PlayerAccount.GameData;
		if (item == null)
		{
			gameData.PurchaseItem(id, gameData.GetItemUpgrades(id), gameData.GetItemCount(id) + count);
		}
		else
		{
			GiveItem(item, count);
		}

		if (save)
		{
			gameData.Save();
		}

		if (item != null)
		{
			OnItemAdded(item, false);
		}
	}

	public void AddItemToInventory(int id, bool save)
	{
		AddItemToInventory(id, 1, save);
	}

	/// <summary>
	/// Uses up one of a consumable; the count left.
	/// </summary>
	public int ConsumeItem(int id)
	{
		ItemInfo item = GetItem(id);
		int left = PlayerAccount.GameData.ConsumeItem(id);
		PlayerAccount.GameData.Save();
		if (item != null)
		{
			OnConsumeItem(item);
		}
		RaiseRefresh();
		return left;
	}

	public bool HasPurchasedItem(int id)
	{
		return PlayerAccount.GameData.IsItemPurchased(id);
	}

	protected virtual void OnConsumeItem(ItemInfo item)
	{
	}

	/// <summary>
	/// A store transaction has been bought or restored: its product id, receipt and quantity.
	/// </summary>
	protected virtual void OnTransaction(string itemId, string receipt, int quantity)
	{
	}

	/// <summary>
	/// Adds the item to the game data: currency for a pack, count more of a consumable, count
	/// upgrade levels (up to the last) of an upgradeable item, else the item once.
	/// </summary>
	private void GiveItem(ItemInfo item, int count)
	{
		GameData gameData = PlayerAccount.GameData;
		int upgrades = gameData.GetItemUpgrades(item.Id);
		int held = gameData.GetItemCount(item.Id);

		MarketItemInfo market = item as MarketItemInfo;
		if (market != null)
		{
			if (market.Type == "Skullies")
			{
				gameData.PlayerSoftCash += market.PackCount * count;
			}
			else
			{
				gameData.PlayerHardCash += market.PackCount * count;
			}
			gameData.PurchaseItem(item.Id, upgrades, held + count);
		}
		else if (item.Consumable)
		{
			gameData.PurchaseItem(item.Id, upgrades, held + count);
		}
		else if (item.Upgradeable > 0)
		{
			gameData.PurchaseItem(item.Id, Math.Min(item.Upgradeable, upgrades + count), 1);
		}
		else
		{
			gameData.PurchaseItem(item.Id, upgrades, 1);
		}
	}

	private void OnItemAdded(ItemInfo item, bool isPurchase)
	{
		item.Enabled = IsItemAvailable(item);
		if (PurchaseSuccessEvent != null)
		{
			PurchaseSuccessEvent(item, isPurchase);
		}
		RaiseRefresh();
	}
	#endregion

	#region Store
	/// <summary>
	/// Starts the store plug-in with the application's public key and asks it for the market
	/// items' prices.
	/// </summary>
	public void InitSolnoLioInApp(string publicKey)
	{
		if (!storeStarted)
		{
			storeStarted = true;
			GoogleIABManager.billingSupportedEvent += OnBillingSupported;
			GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
			GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
			GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
			GoogleIABManager.purchaseSucceededEvent += OnStorePurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += OnStorePurchaseFailed;
		}
		GoogleIAB.init(publicKey);
	}

	/// <summary>
	/// Asks the store for the market items bought earlier and gives back the one-time ones.
	/// </summary>
	public void RestoreTransactions(Action onSuccess, Action<string> onError)
	{
		if (restoring)
		{
			if (onError != null)
			{
				onError("A restore is already running");
			}
			return;
		}
		if (!storeStarted)
		{
			InitSolnoLioInApp(string.Empty);
		}
		restoring = true;
		restoreSuccess = onSuccess;
		restoreError = onError;
		GoogleIAB.queryInventory(GetProductIds());
	}

	private void StopStore()
	{
		if (!storeStarted)
		{
			return;
		}
		storeStarted = false;
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent -= OnStorePurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnStorePurchaseFailed;
	}

	private bool PurchaseFromStore(MarketItemInfo item, OnPurchase cb)
	{
		if (pendingItem != null)
		{
			if (cb != null)
			{
				cb(PurchaseResult.Error, "Another purchase is in progress");
			}
			return true;
		}

		if (!storeStarted)
		{
			InitSolnoLioInApp(string.Empty);
		}

		pendingItem = item;
		pendingCallback = cb;
		GoogleIAB.purchaseProduct(item.ProductId);
		return true;
	}

	private string[] GetProductIds()
	{
		List<string> ids = new List<string>();
		foreach (ItemInfo item in items)
		{
			if (IsMarketItem(item) && !string.IsNullOrEmpty(((MarketItemInfo)item).ProductId))
			{
				ids.Add(((MarketItemInfo)item).ProductId);
			}
		}
		return ids.ToArray();
	}

	private MarketItemInfo GetMarketItem(string productId)
	{
		foreach (ItemInfo item in items)
		{
			if (IsMarketItem(item) && ((MarketItemInfo)item).ProductId == productId)
			{
				return (MarketItemInfo)item;
			}
		}
		return null;
	}

	private void OnBillingSupported()
	{
		GoogleIAB.queryInventory(GetProductIds());
	}

	private void OnBillingNotSupported(string error)
	{
		Debug.Log("Shop: the store can't be used: " + error);
	}

	private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		foreach (GoogleSkuInfo sku in skus)
		{
			MarketItemInfo item = GetMarketItem(sku.productId);
			if (item != null && !string.IsNullOrEmpty(sku.price))
			{
				item.LocalCurrencyPrice = sku.price;
			}
		}

		if (!restoring)
		{
			return;
		}

		foreach (GooglePurchase purchase in purchases)
		{
			MarketItemInfo item = GetMarketItem(purchase.productId);
			if (item != null && item.OneTime && !PlayerAccount.GameData.IsItemPurchased(item.Id))
			{
				GiveItem(item, 1);
				OnItemAdded(item, false);
			}
			OnTransaction(purchase.productId, purchase.originalJson, 1);
		}
		PlayerAccount.GameData.Save();

		Action success = restoreSuccess;
		EndRestore();
		RefreshItems();
		if (success != null)
		{
			success();
		}
	}

	private void OnQueryInventoryFailed(string error)
	{
		if (!restoring)
		{
			return;
		}
		Action<string> failure = restoreError;
		EndRestore();
		if (failure != null)
		{
			failure(error);
		}
	}

	private void EndRestore()
	{
		restoring = false;
		restoreSuccess = null;
		restoreError = null;
	}

	private void OnStorePurchaseSucceeded(GooglePurchase purchase)
	{
		MarketItemInfo item = GetMarketItem(purchase.productId);
		OnPurchase cb = pendingCallback;
		pendingItem = null;
		pendingCallback = null;

		if (item != null)
		{
			GiveItem(item, 1);
			if (!item.OneTime)
			{
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}
		OnTransaction(purchase.productId, purchase.originalJson, 1);
		PlayerAccount.GameData.Save();

		if (item != null)
		{
			OnItemAdded(item, true);
		}
		if (cb != null)
		{
			cb(PurchaseResult.Success, string.Empty);
		}
	}

	private void OnStorePurchaseFailed(string error)
	{
		OnPurchase cb = pendingCallback;
		pendingItem = null;
		pendingCallback = null;

		if (cb != null)
		{
			bool cancelled = error != null && error.IndexOf("cancel", StringComparison.OrdinalIgnoreCase) >= 0;
			cb(cancelled ? PurchaseResult.Cancelled : PurchaseResult.Error, error ?? string.Empty);
		}
	}
	#endregion

	#region Equipment and selection
	public void Equip(int id)
	{
		Equip(GetItem(id));
	}

	/// <summary>
	/// Puts the item in its slot, taking out the one there.
	/// </summary>
	public void Equip(ItemInfo item)
	{
		if (item == null)
		{
			return;
		}

		string slot = GetSlot(item);
		ItemInfo old;
		if (equippedItems.TryGetValue(slot, out old) && old != item)
		{
			old.Equipped = false;
			RaiseUnequip(old, true);
		}

		equippedItems[slot] = item;
		item.Equipped = true;
		PlayerPrefsWrapper.SetInt(EQUIP_PREFS_KEY + slot, item.Id);
		RaiseEquip(item);
	}

	/// <summary>
	/// Empties the item's slot when the item is in it.
	/// </summary>
	public void Unequip(ItemInfo item)
	{
		if (item == null)
		{
			return;
		}

		string slot = GetSlot(item);
		ItemInfo current;
		if (!equippedItems.TryGetValue(slot, out current) || current != item)
		{
			return;
		}

		equippedItems.Remove(slot);
		item.Equipped = false;
		PlayerPrefsWrapper.DeleteKey(EQUIP_PREFS_KEY + slot);
		RaiseUnequip(item, false);
	}

	public void Select(ItemInfo item)
	{
		if (item == null)
		{
			return;
		}

		string slot = GetSlot(item);
		ItemInfo old;
		if (selectedItems.TryGetValue(slot, out old) && old != item)
		{
			old.Selected = false;
			RaiseUnselect(old);
		}

		selectedItems[slot] = item;
		item.Selected = true;
		PlayerPrefsWrapper.SetInt(SELECT_PREFS_KEY + slot, item.Id);
		RaiseSelect(item);
	}

	public void Unselect(ItemInfo item)
	{
		if (item == null)
		{
			return;
		}

		string slot = GetSlot(item);
		ItemInfo current;
		if (!selectedItems.TryGetValue(slot, out current) || current != item)
		{
			return;
		}

		selectedItems.Remove(slot);
		item.Selected = false;
		PlayerPrefsWrapper.DeleteKey(SELECT_PREFS_KEY + slot);
		RaiseUnselect(item);
	}

	/// <summary>
	/// The item kept equipped in a slot, if the player may still use it; else null.
	/// </summary>
	protected ItemInfo LoadCurrentEquip(string slot)
	{
		return LoadKept(EQUIP_PREFS_KEY + slot, slot);
	}

	protected ItemInfo LoadCurrentSelect(string slot)
	{
		return LoadKept(SELECT_PREFS_KEY + slot, slot);
	}

	private ItemInfo LoadKept(string key, string slot)
	{
		ItemInfo item = GetItem(PlayerPrefsWrapper.GetInt(key, -1));
		if (item == null || GetSlot(item) != slot)
		{
			return null;
		}
		if (!PlayerAccount.GameData.IsItemPurchased(item.Id) && (item.Price != 0 || IsMarketItem(item)))
		{
			return null;
		}
		return item;
	}

	/// <summary>
	/// A gear's slot is its tag; any other item's is its type.
	/// </summary>
	private static string GetSlot(ItemInfo item)
	{
		return item.Type == "Gear" ? item.Tag : item.Type;
	}
	#endregion

	#region Listeners
	public void AddRefreshEventListener(OnRefreshEvent listener)
	{
		AddListener(refreshListeners, listener);
	}

	public void RemoveRefreshEventListener(OnRefreshEvent listener)
	{
		refreshListeners.Remove(listener);
	}

	public void AddEquipEventListener(OnEquipEvent listener)
	{
		AddListener(equipListeners, listener);
	}

	public void AddUnequipEventListener(OnUnequipEvent listener)
	{
		AddListener(unequipListeners, listener);
	}

	public void AddSelectEventListener(OnSelectEvent listener)
	{
		AddListener(selectListeners, listener);
	}

	public void AddUnselectEventListener(OnUnselectEvent listener)
	{
		AddListener(unselectListeners, listener);
	}

	public void ClearListeners()
	{
		refreshListeners.Clear();
		equipListeners.Clear();
		unequipListeners.Clear();
		selectListeners.Clear();
		unselectListeners.Clear();
	}

	private static void AddListener<D>(List<D> list, D listener) where D : Delegate
	{
		if (listener != null && !list.Contains(listener))
		{
			list.Add(listener);
		}
	}

	/// <summary>
	/// The listeners to call now; those of destroyed objects are dropped.
	/// </summary>
	private static List<D> Alive<D>(List<D> list) where D : Delegate
	{
		for (int i = list.Count - 1; i >= 0; i--)
		{
			UnityEngine.Object target = list[i].Target as UnityEngine.Object;
			if (list[i].Target is UnityEngine.Object && target == null)
			{
				list.RemoveAt(i);
			}
		}
		return new List<D>(list);
	}

	private void RaiseRefresh()
	{
		foreach (OnRefreshEvent listener in Alive(refreshListeners))
		{
			listener();
		}
	}

	private void RaiseEquip(ItemInfo item)
	{
		foreach (OnEquipEvent listener in Alive(equipListeners))
		{
			listener(item);
		}
	}

	private void RaiseUnequip(ItemInfo item, bool equipNext)
	{
		foreach (OnUnequipEvent listener in Alive(unequipListeners))
		{
			listener(item, equipNext);
		}
	}

	private void RaiseSelect(ItemInfo item)
	{
		foreach (OnSelectEvent listener in Alive(selectListeners))
		{
			listener(item);
		}
	}

	private void RaiseUnselect(ItemInfo item)
	{
		foreach (OnUnselectEvent listener in Alive(unselectListeners))
		{
			listener(item);
		}
	}
	#endregion
}
