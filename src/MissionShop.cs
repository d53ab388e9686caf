/*
 * A mission done in the shop: missionType says what it counts (see MissionShopType), shopItemId
 * (an item id as text) and shopItemType (an item type such as "Upgrade") narrow the items it
 * counts, empty for any. Buying counts the items bought, MaxOutUpgrade the upgrades bought up to
 * their last level, UseItem the consumables used, and SpendCash the skullies that leave the
 * player's purse while the mission is active. A mission about one item isn't offered when that
 * item can't be bought any more or is already at its last upgrade.
 */

public class MissionShop : Mission
{
	public MissionShopType missionType;

	public string shopItemId = string.Empty;

	public string shopItemType = string.Empty;

	/// <summary>
	/// The game data whose skullies a SpendCash mission watches, and their last amount.
	/// </summary>
	private GameData watchedGameData;

	private int lastSoftCash;

	public override bool CanBeActivated(int iteration, int difficulty)
	{
		if (!base.CanBeActivated(iteration, difficulty))
		{
			return false;
		}
		if (string.IsNullOrEmpty(shopItemId) || (missionType != MissionShopType.Buy && missionType != MissionShopType.MaxOutUpgrade))
		{
			return true;
		}
		int id;
		if (!int.TryParse(shopItemId, out id))
		{
			return true;
		}
		ItemInfo item = Shop.Instance.GetItem(id);
		if (item == null)
		{
			return false;
		}
		if (item.Upgradeable > 0)
		{
			return item.Upgrades < item.Upgradeable;
		}
		return missionType == MissionShopType.Buy && (item.Consumable || !item.Purchased);
	}

	protected override string[] GetEventIds()
	{
		switch (missionType)
		{
		case MissionShopType.Buy:
		case MissionShopType.MaxOutUpgrade:
			return new string[] { ShopItemEvent.ITEM_BOUGHT };
		case MissionShopType.UseItem:
			return new string[] { ShopItemEvent.ITEM_CONSUMED };
		}
		return new string[0];
	}

	protected override void AddListeners()
	{
		base.AddListeners();
		if (missionType == MissionShopType.SpendCash && watchedGameData == null && GameDataBase<GameData>.Instance != null)
		{
			watchedGameData = GameDataBase<GameData>.Instance;
			lastSoftCash = watchedGameData.PlayerSoftCash;
			watchedGameData.PlayerSoftCashChangeEvent += OnSoftCashChange;
		}
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		if (watchedGameData != null)
		{
			watchedGameData.PlayerSoftCashChangeEvent -= OnSoftCashChange;
			watchedGameData = null;
		}
	}

	protected override void OnMissionEvent(GameEvent e)
	{
		ShopItemEvent shopEvent = e as ShopItemEvent;
		if (shopEvent == null || shopEvent.shopItem == null || !MatchesItem(shopEvent.shopItem))
		{
			return;
		}
		switch (missionType)
		{
		case MissionShopType.Buy:
		case MissionShopType.UseItem:
			AddProgress(1);
			break;
		case MissionShopType.MaxOutUpgrade:
			if (shopEvent.shopItem.Upgradeable > 0 && shopEvent.shopItem.Upgrades >= shopEvent.shopItem.Upgradeable)
			{
				AddProgress(1);
			}
			break;
		}
	}

	private void OnSoftCashChange(int money)
	{
		int spent = lastSoftCash - money;
		lastSoftCash = money;
		if (spent > 0 && missionActive && !completed)
		{
			AddProgress(spent);
		}
	}

	private bool MatchesItem(ItemInfo item)
	{
		if (!string.IsNullOrEmpty(shopItemId) && shopItemId != item.Id.ToString())
		{
			return false;
		}
		if (!string.IsNullOrEmpty(shopItemType) && shopItemType != item.Type)
		{
			return false;
		}
		return true;
	}
}
