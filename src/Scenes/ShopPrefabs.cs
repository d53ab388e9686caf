/*
 * The shop's item prefabs, as blank placeholders without art: the entry of the customization
 * screens' page sliders (AvatarItem, which PopulatePageSlider instantiates), the entry of the
 * shop's pooled page sliders (ShopItem, which the pool of the shop hands out to the pages), and
 * the category entry of a filtered page slider (FilterTypeSelectItem). Each entry's button is
 * renamed after the item it shows (ItemButtonName), so that a test can tap an item by its name.
 */
using UnityEngine;

namespace Scenes
{
	public static class ShopPrefabs
	{
		public const string AvatarItemPath = "GUI/Shop/AvatarItem";
		public const string ShopItemPath = "GUI/Shop/ShopItem";
		public const string FilterTypeItemPath = "GUI/Shop/FilterTypeItem";

		/// <summary>Size in reference pixels of an item's entry on a page.</summary>
		public static readonly Vector2 ItemSize = new Vector2(280f, 220f);

		// Names of the popups the entries open (MainMenuPopups builds them).
		public const string BuyPopup = "BuyItem";
		public const string NotEnoughMoneyPopup = "NotEnoughMoney";
		public const string ItemInfoPopup = "ItemInfo";
		public const string ConfirmURLPopup = "ConfirmURL";
		public const string ProcessingPopup = "Processing";
		public const string ErrorPopup = "Error";
		// Where the not-enough-money popup's Yes leads: the shop and its money tab.
		public const string ShopGUI = "Shop";
		public const string MoneyTab = "Skullies";

		[PrefabBuilder(AvatarItemPath)]
		static GameObject AvatarItemPrefab()
		{
			GameObject root = new GameObject("AvatarItem");
			AvatarItem item = root.AddComponent<AvatarItem>();
			item.ObjectSize = ItemSize;
			item.Name = SceneParts.Text(root.transform, "Name", string.Empty, new Vector3(0f, 80f, -1f));
			item.Icon = Part(root.transform, "Icon", 0f, 10f);
			item.Button = ItemButton(root.transform);
			item.PriceContainer = Part(root.transform, "PriceContainer", 0f, -80f);
			item.CoinIcon = Part(item.PriceContainer.transform, "CoinIcon", -60f, 0f);
			item.Price = SceneParts.Text(item.PriceContainer.transform, "Price", string.Empty, new Vector3(20f, 0f, -1f));
			item.ShopGUI = ShopGUI;
			item.MoneyTab = MoneyTab;
			item.ItemInfoPopup = ItemInfoPopup;
			item.BuyPopup = BuyPopup;
			item.NotEnoughMoneyPopup = NotEnoughMoneyPopup;
			item.Processing = ProcessingPopup;
			item.Error = ErrorPopup;
			root.AddComponent<ItemButtonName>();
			return root;
		}

		[PrefabBuilder(ShopItemPath)]
		static GameObject ShopItemPrefab()
		{
			GameObject root = new GameObject("ShopItem");
			ShopItem item = root.AddComponent<ShopItem>();
			item.ObjectSize = ItemSize;
			Transform t = root.transform;
			item.Background = Part(t, "Background", 0f, 0f);
			item.Name = SceneParts.Text(t, "Name", string.Empty, new Vector3(0f, 80f, -1f));
			item.Icon = Part(t, "Icon", 0f, 10f);
			item.Button = ItemButton(t);

			item.PriceBackground = Part(t, "PriceBackground", 0f, -80f);
			item.CoinIcon = Part(t, "CoinIcon", -60f, -80f);
			item.Price = SceneParts.Text(t, "Price", string.Empty, new Vector3(20f, -80f, -1f));
			item.HardCashPriceBackground = Part(t, "HardCashPriceBackground", 0f, -80f);
			item.HardCashIcon = Part(t, "HardCashIcon", -60f, -80f);
			item.HardCashPrice = SceneParts.Text(t, "HardCashPrice", string.Empty, new Vector3(20f, -80f, -1f));

			// The state backgrounds say what they stand for, in place of their art; the entry shows them.
			item.UseBackground = Labelled(Part(t, "UseBackground", 0f, -80f), "Use");
			item.UnequipBackground = Labelled(Part(t, "UnequipBackground", 0f, -80f), "Unequip");
			item.SelectBackground = Labelled(Part(t, "SelectBackground", 0f, -80f), "Select");
			item.EquippedBackground = Labelled(Part(t, "EquippedBackground", 0f, -80f), "Equipped");
			item.SelectedBackground = Labelled(Part(t, "SelectedBackground", 0f, -80f), "Selected");
			item.ComingSoon = Part(t, "ComingSoon", 0f, 0f);
			item.EquippedFrame = Frame(t, "EquippedFrame");
			item.SelectedFrame = Frame(t, "SelectedFrame");
			item.PurchasedBackground = Frame(t, "PurchasedBackground");
			item.Purchased = SceneParts.Text(t, "Purchased", "Owned", new Vector3(0f, -50f, -1f));
			item.MaxedOut = SceneParts.Text(t, "MaxedOut", "Maxed out", new Vector3(0f, -50f, -1f));
			item.Stamp = Frame(t, "Stamp");
			item.ConsumableCount = SceneParts.Text(item.Stamp.transform, "ConsumableCount", string.Empty, Vector3.back);
			item.PurchasedIcon = Part(t, "PurchasedIcon", 100f, 80f);

			item.UpgradeContainer = Part(t, "UpgradeContainer", 0f, -40f);
			item.Upgrades = new GUI3DObject[4];
			for (int i = 0; i < item.Upgrades.Length; i++)
			{
				item.Upgrades[i] = Part(item.UpgradeContainer.transform, "Upgrade" + (i + 1), -60f + i * 40f, 0f);
			}
			item.UpgradeCounter = SceneParts.Text(item.UpgradeContainer.transform, "UpgradeCounter", string.Empty, new Vector3(110f, 0f, -1f));

			item.DiscountIcon = Part(t, "DiscountIcon", 100f, 60f);
			item.PercentText = SceneParts.Text(item.DiscountIcon.transform, "Percent", string.Empty, Vector3.back);
			item.OffText = SceneParts.Text(item.DiscountIcon.transform, "Off", string.Empty, new Vector3(0f, -20f, -1f));
			item.FreeText = SceneParts.Text(t, "Free", string.Empty, new Vector3(0f, -80f, -1f));

			item.ShopGUI = ShopGUI;
			item.MoneyTab = MoneyTab;
			item.ItemInfoPopup = ItemInfoPopup;
			item.BuyPopup = BuyPopup;
			item.NotEnoughMoneyPopup = NotEnoughMoneyPopup;
			item.Processing = ProcessingPopup;
			item.Error = ErrorPopup;
			item.ConfirmURL = ConfirmURLPopup;

			// The pool hands the entry out and takes it back.
			root.AddComponent<PoolGameObject>();
			root.AddComponent<ItemButtonName>();
			return root;
		}

		[PrefabBuilder(FilterTypeItemPath)]
		static GameObject FilterTypeItemPrefab()
		{
			GameObject root = new GameObject("FilterTypeItem");
			FilterTypeSelectItem item = root.AddComponent<FilterTypeSelectItem>();
			item.ObjectSize = ItemSize;
			item.Name = SceneParts.Text(root.transform, "Name", string.Empty, new Vector3(0f, 80f, -1f));
			item.Icon = Part(root.transform, "Icon", 0f, 10f);
			item.Button = ItemButton(root.transform);
			// The badge with how many items of the category the player can afford.
			AvailableBadge(root.transform, new Vector3(110f, 90f, -2f));
			root.AddComponent<PoolGameObject>();
			root.AddComponent<ItemButtonName>();
			return root;
		}

		/// <summary>The badge with how many items (of its Type and Tag) the player can afford.</summary>
		internal static AvailableItems AvailableBadge(Transform parent, Vector3 position)
		{
			GameObject badge = SceneParts.Child(parent, "Available", position);
			badge.AddComponent<GUI3DObject>().ObjectSize = new Vector2(40f, 40f);
			AvailableItems available = badge.AddComponent<AvailableItems>();
			available.Text = SceneParts.Text(badge.transform, "Count", string.Empty, Vector3.back);
			return available;
		}

		/// <summary>
		/// A pool of copies of the prefab at path, named poolName, under the scene's PoolManager, or
		/// one made here under the parent when the scene has none.
		/// </summary>
		public static Pool Pool(Transform parent, string poolName, string path, int initialSize)
		{
			PoolManager manager = (PoolManager)Object.FindObjectOfType(typeof(PoolManager));
			if (manager == null)
			{
				manager = SceneParts.Child(parent, "PoolManager", new Vector3(0f, 0f, 0f)).AddComponent<PoolManager>();
			}
			GameObject go = SceneParts.Child(manager.transform, poolName, Vector3.zero);
			go.SetActive(false);
			Pool pool = go.AddComponent<Pool>();
			pool.poolName = poolName;
			pool.prefab = (GameObject)Resources.Load(path);
			pool.initialSize = initialSize;
			go.SetActive(true);
			return pool;
		}

		/// <summary>The item's button, covering the entry; ItemButtonName names it after the item.</summary>
		static GUI3DButton ItemButton(Transform parent)
		{
			GUI3DButton button = SceneParts.Button(parent, "Item", null, 0f, 0f);
			button.ObjectSize = ItemSize;
			button.transform.localPosition = new Vector3(0f, 0f, -3f);
			// The entry's Name text shows the item's name; the button shows nothing of its own.
			button.transform.Find("Label").GetComponent<GUI3DText>().Text = string.Empty;
			return button;
		}

		static GUI3DObject Part(Transform parent, string name, float x, float y)
		{
			GUI3DObject part = SceneParts.Child(parent, name, new Vector3(x, y, -1f)).AddComponent<GUI3DObject>();
			part.ObjectSize = new Vector2(40f, 40f);
			return part;
		}

		static GUI3DObject Labelled(GUI3DObject part, string label)
		{
			SceneParts.Text(part.transform, "Label", label, Vector3.back);
			part.SetVisible(false);
			return part;
		}

		static GUI3DFrame Frame(Transform parent, string name)
		{
			GUI3DFrame frame = SceneParts.Child(parent, name, new Vector3(0f, 0f, -1f)).AddComponent<GUI3DFrame>();
			frame.ObjectSize = ItemSize;
			return frame;
		}
	}

	/// <summary>
	/// Names the entry's button after the item it shows (its name as the catalogue gives it), so
	/// that a test can tap "Beanie" or "Pile of bucks".
	/// </summary>
	public class ItemButtonName : MonoBehaviour
	{
		string named;

		void LateUpdate()
		{
			Name();
		}

		void OnEnable()
		{
			Name();
		}

		void Name()
		{
			ItemInfo item = null;
			GUI3DButton button = null;
			PageSliderItem pageItem = GetComponent<PageSliderItem>();
			if (pageItem != null)
			{
				item = pageItem.Item;
				button = pageItem.Button;
			}
			ShopPageSliderItem shopItem = GetComponent<ShopPageSliderItem>();
			if (shopItem != null)
			{
				item = shopItem.Item;
				button = shopItem.Button;
			}
			if (item == null || button == null || item.Name == named)
			{
				return;
			}
			named = item.Name;
			button.gameObject.name = item.Name;
		}
	}
}
