/*
 * Singleton shop that registers the game's item catalogs, restores saved equipment and world
 * selection, and reacts to purchases. OnInit loads settings, adds each item definition resource,
 * hooks OnPurchaseItem to the base purchase event and then restores equipment and selection. That
 * order matters because the restore steps look items up by id. The GetCurrent accessors read the
 * base's equippedItems and selectedItems dictionaries, and several of them equip or select a
 * default item when a slot is empty. Start initializes in-app billing and subscribes OnSync, so a
 * successful sync refreshes items.
 */
using System;
using UnityEngine;

public class Shop : ShopBase<Shop>
{
#region ITEMS_ID
	/// <summary>
	/// Item ids used to look up catalog entries; SKIP_ID and SKIP_MISSION_EASY share the value 206.
	/// </summary>
	public const int SHIELD_ID = 200;
	public const int WARP_ID = 105;
	public const int SNOWBALL_FUEL_ID = 103;
	public const int JETPACK_FUEL_ID = 101;
	public const int SNOWMOBILE_FUEL_ID = 104;
	public const int MAGNET_ID = 106;
	public const int TREASURE_ID = 107;
	public const int LUCK_ID = 108;
	public const int STOMP_ID = 109;
	public const int EARLY_START_ID = 201;
	public const int SAFETY_SPRING_ID = 203;
	public const int CLOVER_ID = 205;
	public const int SKIP_ID = 206;
	public const int SKULLY_MULTIPLIER = 110;
	public const int DARK_TUNELS = 5001;
	
	#endregion
	public const int CUSTOM_SKULLIES_ID = 2500;
	public const int CUSTOM_BUCKS_ID = 2501;
	
	public const int SKIP_MISSION_EASY = 206;
	public const int SKIP_MISSION_NORMAL = 207;
	public const int SKIP_MISSION_HARD = 208;
	public const int SKIP_MISSION_NIGHTMARE = 209;
	public const int SKIP_MISSION_THIS = 210;
	
	#region MARKET_ITEMS
	
	/// <summary>
	/// Market item ids for currency packs; the two groups leave 2006 and 2007 unused by any
	/// constant here.
	/// </summary>
	public const int GEMS_B1 = 2000;
	public const int GEMS_B2 = 2001;
	public const int GEMS_B3 = 2002;
	public const int GEMS_B4 = 2003;
	public const int GEMS_B5 = 2004;
	public const int GEMS_B6 = 2005;
	
	public const int SKULLIES_SK1 = 2008;
	public const int SKULLIES_SK2 = 2009;
	public const int SKULLIES_SK3 = 2010;
	public const int SKULLIES_SK4 = 2011;
	public const int SKULLIES_SK5 = 2012;
	#endregion
	
	private ConfigParams config;
		
	// Market's public keys
	public string PublicKeyIOS = "YOUR_IOS_SHARED_SECRET";
	public string PublicKeyAndroid = "YOUR_ANDROID_PUBLIC_KEY";
	
	/// <summary>
	/// Default item ids for empty slots; only the hat and scarf restore checks for -1, which turns
	/// their default off.
	/// </summary>
	public int DefaultAvatarId = 1;
	
	public int DefaultSnowboardId = 4000;
	
	public int DefaultJetpackId = 4100;
	
	public int DefaultAirMountId = 4400;
	
	public int DefaultSnowmobileId = 4500;
	
	public int DefaultScarfId = 4300;
	
	public int DefaultHatId = -1;
	
	public Shop ()
	{}
	
	void Start ()
	{
		// Passes only PublicKeyAndroid to the base overload.
		InitSolnoLioInApp();
		// Subscribes only when the sync manager singleton exists, so the shop still starts without
		// it.
		if(MonoBehaviorSingleton<GD_SyncManager>.IsAvailable())
		{
			MonoBehaviorSingleton<GD_SyncManager>.Instance.SyncEvent += OnSync;
		}
	}
	
	public void InitSolnoLioInApp()
	{
		InitSolnoLioInApp(PublicKeyAndroid);
	}

	public void Init ()
	{
		Initialize();
	}
	
	#region ShopBase<Shop> implementation
	
	// This is called when the instance is created.
	protected override void OnInit () 
	{
		// Settings are loaded first because LoadCurrentEquipment reads sessionsCount from them.
		config = ConfigParams.Instance;
		config.LoadSettings();
		
  // Every catalog must be added before the equipment and world restore at the end of this method,
  // since that restore finds items by id through GetItem.
  AddItems<ItemInfo> ("Shop/Def/charactertypes" );
			AddItems<AvatarInfo> ("Shop/Def/characters" );
   		AddItems<ItemInfo> ("Shop/Def/geartypes" );
			AddItems<GearInfo> ("Shop/Def/hats" );
			AddItems<GearInfo> ("Shop/Def/airmounts" );
			AddItems<GearInfo> ("Shop/Def/jetpacks" );
			AddItems<GearInfo> ("Shop/Def/scarfs" );
			AddItems<GearInfo> ("Shop/Def/snowboards" );
			AddItems<GearInfo> ("Shop/Def/snowmobiles" );
  		AddItems<ItemInfo> ("Shop/Def/upgrades" );
  		AddItems<ItemInfo> ("Shop/Def/boosts" );
		AddItems<ItemInfo> ("Shop/Def/worlds" );
		AddItems<MarketItemInfo> ("Shop/Def/bucks" );
	
		PurchaseSuccessEvent += new OnPurchaseEvent(OnPurchaseItem);
		
		LoadCurrentEquipment();
		LoadCurrentSelect();
	}
	
	/// <summary>
	/// Adds social-reward rules on top of the base check. A Twitter-tagged market item needs at
	/// least Days days since the last Twitter date and an available social API. A Facebook-tagged
	/// item is never available. For example, with Days 1, a claim dated today gives 0 days and the
	/// item is hidden; a day later it gives 1 and the item passes.
	/// </summary>
	protected override bool IsItemAvailable(ItemInfo item)
	{
		if (!base.IsItemAvailable(item))
		{
			return false;
		}
		
		if (item is MarketItemInfo)
		{
			if (((MarketItemInfo)item).Tag == "Twitter")
			{
				int days = (DateTime.Now.Date - PlayerAccount.GameData.LastTwitterDate).Days;
				if (days < ((MarketItemInfo)item).Days || !SolnoLioSocial.Instance.IsSocialApiAvailable())
				{
					return false;
				}
			}
			else if (((MarketItemInfo)item).Tag == "Facebook")
			{
					return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns false for an unknown id instead of failing.
	/// </summary>
	public bool CanPurchaseItem(int id)
	{
		ItemInfo item = GetItem(id);
		if (item != null)
		{
			return CanPurchaseItem(item);
		}
		return false;
	}
	
	/// <summary>
	/// Compares the price from GetItemPrice with hard cash for HardCash items and with soft cash
	/// otherwise; a balance equal to the price counts as affordable.
	/// </summary>
	public bool CanPurchaseItem(ItemInfo item)
	{
		int price = GetItemPrice(item);
		if (item.HardCash)
		{
			return PlayerAccount.GameData.PlayerHardCash >= price;
		}
		else
		{
			return PlayerAccount.GameData.PlayerSoftCash >= price;
		}
	}
	
	/// <summary>
	/// For each slot, equips the saved item or else the configured default. Hat and scarf defaults
	/// apply only while sessionsCount is at most 1 and the id is not -1, so after the first session
	/// an empty hat or scarf slot stays empty.
	/// </summary>
	private void LoadCurrentEquipment()
	{
		ItemInfo item = null;
		
		item = LoadCurrentEquip("Character");
		if (item != null)
		{
			Equip(item);
		}
		else
		{
			item = GetItem(DefaultAvatarId);
			if (item != null)
			{
				Equip(item);
			}
		}
		
		item = LoadCurrentEquip("Snowboard");
		if (item != null)
		{
			Equip(item);
		}
		else
		{
			item = GetItem(DefaultSnowboardId);
			if (item != null)
			{
				Equip(item);
			}
		}
		
		item = LoadCurrentEquip("Hat");
		if (item != null)
		{
			Equip(item);
		}
		else
		{
			if (ConfigParams.Instance.sessionsCount <= 1 && DefaultHatId != -1)
			{
				item = GetItem(DefaultHatId);
				if (item != null)
				{
					Equip(item);
				}
			}
		}
		
		item = LoadCurrentEquip("Scarf");
		if (item != null)
		{
			Equip(item);
		}
		else
		{
			if (ConfigParams.Instance.sessionsCount <= 1 && DefaultScarfId != -1)
			{
				item = GetItem(DefaultScarfId);
				if (item != null)
				{
					Equip(item);
				}
			}
		}
		
		item = LoadCurrentEquip("Jetpack");
		if (item != null)
		{
			Equip(item);
		}
		else
		{
			item = GetItem(DefaultJetpackId);
			if (item != null)
			{
				Equip(item);
			}
		}

		item = LoadCurrentEquip("AirMount");
		if (item != null)
		{
			Equip(item);
		}
		else
		{
			item = GetItem(DefaultAirMountId);
			if (item != null)
			{
				Equip(item);
			}
		}
		
		item = LoadCurrentEquip("Snowmobile");
		if (item != null)
		{
			Equip(item);
		}
		else
		{	
			item = GetItem(DefaultSnowmobileId);
			if (item != null)
			{
				Equip(item);
			}
		}
	}
	
	/// <summary>
	/// Returns null for an empty slot without equipping a default; GetCurrentScarf behaves the same
	/// way.
	/// </summary>
	public GearInfo GetCurrentHat()
	{
		if (equippedItems.ContainsKey("Hat"))
		    return (GearInfo)equippedItems["Hat"];
		else
			return null;
	}
	
	/// <summary>
	/// Equips the default snowboard as a side effect when the slot is empty; the cast expects the
	/// default id to name a GearInfo.
	/// </summary>
	public GearInfo GetCurrentSnowboard()
	{
		if (equippedItems.ContainsKey("Snowboard"))
		{
			return (GearInfo)equippedItems["Snowboard"];
		}
		ItemInfo tmp = GetItem(DefaultSnowboardId);
		if (tmp != null)
		{
			Equip(tmp);
			return (GearInfo)tmp;
		}
		return null;
	}
	
	public AvatarInfo GetCurrentCharacter()
	{
		if (equippedItems.ContainsKey("Character"))
		{
			return (AvatarInfo)equippedItems["Character"];
		}
		ItemInfo tmp = GetItem(DefaultAvatarId);
		if (tmp != null)
		{
			Equip(tmp);
			return (AvatarInfo)tmp;
		}
		return null;
	}
	
	public GearInfo GetCurrentScarf()
	{
		if (equippedItems.ContainsKey("Scarf"))
		{
			return (GearInfo)equippedItems["Scarf"];
		}
		return null;
	}
	
	public GearInfo GetCurrentJetpack()
	{
		if (equippedItems.ContainsKey("Jetpack"))
		{
			return (GearInfo)equippedItems["Jetpack"];
		}
		ItemInfo tmp = GetItem(DefaultJetpackId);
		if (tmp != null)
		{
			Equip(tmp);
			return (GearInfo)tmp;
		}
		return null;
	}
	
	public GearInfo GetCurrentAirMount()
	{
		if (equippedItems.ContainsKey("AirMount"))
		{
			return (GearInfo)equippedItems["AirMount"];
		}
		ItemInfo tmp = GetItem(DefaultAirMountId);
		if (tmp != null)
		{
			Equip(tmp);
			return (GearInfo)tmp;
		}
		return null;
	}
	
	public GearInfo GetCurrentSnowmobile()
	{
		if (equippedItems.ContainsKey("Snowmobile"))
		{
			return (GearInfo)equippedItems["Snowmobile"];
		}
		ItemInfo tmp = GetItem(DefaultSnowmobileId);
		if (tmp != null)
		{
			Equip(tmp);
			return (GearInfo)tmp;
		}
		return null;
	}

	public void SelectCharacter(int id)
	{
		ItemInfo item = GetItem(id);
		if (item != null)
		{
			SelectCharacter(item);
		}
	}
	
	/// <summary>
	/// Selecting a character is just equipping it into its slot.
	/// </summary>
	public void SelectCharacter(ItemInfo item)
	{
		Equip(item);
	}
	
	/// <summary>
	/// Restores the saved world, or selects item 5000 as the fallback world.
	/// </summary>
	private void LoadCurrentSelect()
	{
		ItemInfo item = null;
		
		item = LoadCurrentSelect("World");
		if (item != null)
		{
			Select(item);
		}
		else
		{
			item = GetItem(5000);
			if (item != null)
			{
				Select(item);
			}
		}
	}
	
	/// <summary>
	/// Like the gear getters, this selects the fallback world when none is stored, so callers get
	/// null only if item 5000 is missing.
	/// </summary>
	public ItemInfo GetCurrentWorld()
	{
		if (selectedItems.ContainsKey("World"))
		{
			return selectedItems["World"];
		}
		ItemInfo tmp = GetItem(5000);
		if (tmp != null)
		{
			Select(tmp);
			return tmp;
		}
		return null;
	}
	
	/// <summary>
	/// Plays the purchase sound for whichever sound list is active, with the in-game list checked
	/// first. It dispatches the mission event only when isPurchase is true.
	/// </summary>
	private void OnPurchaseItem(ItemInfo item, bool isPurchase)
	{
		if (MonoBehaviorSingleton<SoundManager>.Instance != null)
		{			
			if (MonoBehaviorSingleton<SoundManager>.Instance.IsSoundListActive("SoundListInGame"))
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdInGame>(SndIdInGame.SND_PURCHASE);
			}
			else if (MonoBehaviorSingleton<SoundManager>.Instance.IsSoundListActive("SoundListMenu"))
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdMenu>(SndIdMenu.SND_MENU_PURCHASE);
			}
		}
		
		if (isPurchase)
		{
			MissionEventFactory.DispatchShopItemEvent("shopitembought", item);
		}
	}
	
	protected override void OnConsumeItem (ItemInfo item)
	{
		MissionEventFactory.DispatchShopItemEvent("shopitemconsumed", item);
	}

	/// <summary>
	/// Maps store product ids to inventory item ids; a product id that matches no case has no
	/// effect.
	/// </summary>
	protected override void OnTransaction (string itemId, string receipt, int quantity)
	{
		switch (itemId)
		{
		    case "com.telvenia.fallingfred.emotikadiva":
			AddItemToInventory(4, true);
			break;
		    case "com.telvenia.fallingfred.mgandalfi":
			AddItemToInventory(5, true);
			break;
		    case "com.telvenia.fallingfred.martincastor":
			AddItemToInventory(6, true);
			break;
		    case "com.telvenia.fallingfred.ogama":
			AddItemToInventory(2, true);
			break;
		    case "com.telvenia.fallingfred.outrageousb":
			AddItemToInventory(7, true);
			break;
		}
	}
	#endregion
	
	#region GDS
	
	/// <summary>
	/// Items are refreshed only after a successful sync.
	/// </summary>
	private void OnSync(bool result)
	{
		if(result)
		{
			RefreshItems();
		}
	}
	
	#endregion
}
