/*
 * The shop panels of the main menu. Shop (which the InGame scene builds too): ShopGUI's tab control, one tab per part of the
 * catalogue (Characters, Mounts, Upgrades, Boosts, Worlds) and the money tabs (Skullies, bought
 * with bucks; Bucks, bought with real money), each tab's content a pooled page slider that
 * PopulatePooledPageSlider fills with ShopItem entries from the "ShopItems" pool, with its page
 * buttons and page counter; the Mounts tab lists the gear categories first (FilterType*), and the
 * panel has the daily offer's button. HardCashShop: the bucks packs, the offer wall. The customization screens
 * (SelectCharacter, SelectHat, SelectScarf, SelectSnowboard): a page slider that
 * PopulatePageSlider fills with AvatarItem entries of one slot; an owned entry is equipped, one
 * not owned opens the buy popup.
 */
using UnityEngine;

namespace Scenes
{
	public static partial class MainMenuPanels
	{
		const string ShopItemsPool = "ShopItems";
		const string GearTypesPool = "GearTypeItems";

		internal static void Shop(Transform root, Camera camera)
		{
			Transform panel = BackOnly(root, camera, "Shop", "GetBucks", "GoHardCashShop", "Play", "LoadInGame");
			ShopGUI shop = panel.gameObject.AddComponent<ShopGUI>();
			// The pool of the shops' entries, shared by Shop and HardCashShop: under the manager's
			// object, which stays active, so that the PoolManager singleton is found. It starts
			// empty: an entry listens to the Shop from its Awake on, and one made ahead, with no
			// item yet, would fail on the Shop's equip and select events.
			ShopPrefabs.Pool(root, ShopItemsPool, ShopPrefabs.ShopItemPath, 0);
			ShopPrefabs.Pool(root, GearTypesPool, ShopPrefabs.FilterTypeItemPath, 0);
			Money(panel);

			GameObject tabs = SceneParts.Child(panel, "Tabs", Vector3.zero);
			GUI3DTabControl control = tabs.AddComponent<GUI3DTabControl>();
			control.DefaultTab = "Characters";
			shop.tabControl = control;
			shop.tabCharacters = ShopTab(panel, tabs.transform, "Characters", -420f, "Character", string.Empty);
			shop.tabMounts = GearTab(panel, tabs.transform, "Mounts", -280f);
			shop.tabUpgrades = ShopTab(panel, tabs.transform, "Upgrades", -140f, "Upgrade", string.Empty);
			shop.tabBoosts = ShopTab(panel, tabs.transform, "Boosts", 0f, "Boost", string.Empty);
			shop.tabWorlds = ShopTab(panel, tabs.transform, "Worlds", 140f, "World", string.Empty);
			// The money tabs: ShopPrefabs.MoneyTab is where the not-enough-money popup leads.
			ShopTab(panel, tabs.transform, "Skullies", 280f, "Skullies", string.Empty);
			ShopTab(panel, tabs.transform, "Bucks", 420f, "Bucks", string.Empty);
			DailyOffer(panel);
		}

		/// <summary>
		/// The gear tab: first the gear categories (FilterTypePopulatePageSlider's entries, one per
		/// slot of the catalogue's GearType items); releasing one hides them and shows the gear of
		/// that slot in the items container. SelectCharacterPanel puts the categories back each
		/// time the tab's content shows.
		/// </summary>
		static GUI3DTab GearTab(Transform panel, Transform tabs, string name, float x)
		{
			GUI3DTab tab = Tab(tabs, name, x, "Gear");
			GUI3DObject content = SceneParts.Child(panel, name + "Content", Vector3.zero).AddComponent<GUI3DObject>();
			tab.Content = content;

			GUI3DObject selectType = SceneParts.Child(content.transform, "GearTypes", Vector3.zero).AddComponent<GUI3DObject>();
			GameObject types = SceneParts.Child(selectType.transform, "Types", new Vector3(0f, 10f, 0f));
			ShopPageSlider typeSlider = SliderOn(types, GearTypesPool);
			FilterTypePopulatePageSlider populateTypes = types.AddComponent<FilterTypePopulatePageSlider>();
			populateTypes.Type = "GearType";
			populateTypes.SelectType = selectType;
			PageButtons(selectType.transform, typeSlider);

			GameObject gear = SceneParts.Child(content.transform, "GearItems", Vector3.zero);
			ItemsContainer container = gear.AddComponent<ItemsContainer>();
			GameObject items = SceneParts.Child(gear.transform, "Items", new Vector3(0f, 10f, 0f));
			container.ShopPageSlider = SliderOn(items, ShopItemsPool);
			PopulatePooledPageSlider populate = items.AddComponent<PopulatePooledPageSlider>();
			populate.Type = "Gear";
			populate.TagFilter = string.Empty;
			PageButtons(gear.transform, container.ShopPageSlider);
			populateTypes.ItemsContainer = container;

			SelectCharacterPanel reset = content.gameObject.AddComponent<SelectCharacterPanel>();
			reset.Characters = container;
			reset.SelectType = selectType;
			return tab;
		}

		/// <summary>
		/// The daily offer's panel: it slides in while the day's sale runs on an item not yet
		/// bought, and its button shows the offer's popup.
		/// </summary>
		static void DailyOffer(Transform panel)
		{
			GameObject go = SceneParts.Child(panel, "DailyOfferPanel", new Vector3(-400f, 180f, -2f));
			GUI3DTransition transition = go.AddComponent<GUI3DTransition>();
			transition.StartOnEnable = false;
			transition.ExecOutro = false;
			go.AddComponent<DailyOfferPanelEnabler>();
			GUI3DButton button = SceneParts.Button(go.transform, "DailyOffer", null, 0f, 0f);
			button.gameObject.AddComponent<DailyOfferButton>().PanelTransition = transition;
		}

		static void HardCashShop(Transform root, Camera camera)
		{
			Transform panel = BackOnly(root, camera, "HardCashShop", null, null, null, null);
			Money(panel);
			GUI3DObject content = SceneParts.Child(panel, "BucksContent", Vector3.zero).AddComponent<GUI3DObject>();
			PooledSlider(content.transform, "Bucks", string.Empty);
			// The offer wall, where bucks are earned for free.
			SceneParts.Button(panel, "FreeBucks", null, 400f, 320f).gameObject.AddComponent<GetFreeBucksButton>();
		}

		/// <summary>
		/// A tab of the shop's tab control whose content (under the panel) holds the pooled page
		/// slider of the items of a type (and tags, ";" between them; empty for all).
		/// </summary>
		static GUI3DTab ShopTab(Transform panel, Transform tabs, string name, float x, string type, string tags)
		{
			GUI3DTab tab = Tab(tabs, name, x, type);
			GUI3DObject content = SceneParts.Child(panel, name + "Content", Vector3.zero).AddComponent<GUI3DObject>();
			tab.Content = content;
			PooledSlider(content.transform, type, tags);
			return tab;
		}

		/// <summary>A tab, with the badge of how many items of its type the player can afford (ShopGUI opens the first that has some).</summary>
		static GUI3DTab Tab(Transform tabs, string name, float x, string type)
		{
			GameObject go = SceneParts.Child(tabs, name, new Vector3(x, 250f, 0f));
			GUI3DTab tab = go.AddComponent<GUI3DTab>();
			tab.ObjectSize = new Vector2(130f, 60f);
			SceneParts.Text(go.transform, "Label", name, Vector3.back);
			ShopPrefabs.AvailableBadge(go.transform, new Vector3(55f, 25f, -2f)).Type = type;
			return tab;
		}

		/// <summary>
		/// The pooled page slider of the items of a type, with its previous/next page buttons and
		/// its page counter.
		/// </summary>
		static ShopPageSlider PooledSlider(Transform content, string type, string tags)
		{
			GameObject go = SceneParts.Child(content, "Items", new Vector3(0f, 10f, 0f));
			ShopPageSlider slider = SliderOn(go, ShopItemsPool);
			PopulatePooledPageSlider populate = go.AddComponent<PopulatePooledPageSlider>();
			populate.Type = type;
			populate.TagFilter = tags;
			PageButtons(content, slider);
			return slider;
		}

		/// <summary>A pooled page slider of 3 by 2 entries from the named pool.</summary>
		static ShopPageSlider SliderOn(GameObject go, string poolName)
		{
			ShopPageSlider slider = go.AddComponent<ShopPageSlider>();
			slider.ObjectSize = new Vector2(900f, 460f);
			slider.ItemsCountPerWidth = 3;
			slider.ItemsCountPerHeight = 2;
			slider.SpaceBetweenItems = new Vector2(20f, 10f);
			slider.SpaceBetweenPages = 1024f;
			slider.PoolName = poolName;
			return slider;
		}

		static void PageButtons(Transform content, ShopPageSlider slider)
		{
			PageButton(content, "PrevPage", TurnPageButton.TurnPage.Prev, slider, -470f);
			PageButton(content, "NextPage", TurnPageButton.TurnPage.Next, slider, 470f);
			PageCounter counter = SceneParts.Child(content, "PageCounter", new Vector3(0f, -250f, -1f)).AddComponent<PageCounter>();
			counter.PageSlider = slider;
		}

		static void PageButton(Transform content, string name, TurnPageButton.TurnPage turn, ShopPageSlider slider, float x)
		{
			GUI3DButton button = SceneParts.Button(content, name, null, x, 10f);
			button.ObjectSize = new Vector2(60f, 120f);
			TurnPageButton turnPage = button.gameObject.AddComponent<TurnPageButton>();
			turnPage.Turn = turn;
			turnPage.PageSlider = slider;
		}

		/// <summary>The player's skullies and bucks, following each change (a purchase).</summary>
		static void Money(Transform panel)
		{
			SceneParts.Text(panel, "SkulliesLabel", "Skullies:", new Vector3(-200f, 320f, 0f));
			GUI3DText skullies = SceneParts.Text(panel, "Skullies", string.Empty, new Vector3(-100f, 320f, 0f));
			skullies.gameObject.AddComponent<PlayerSkullies>().Type = PlayerSkullies.CashType.Soft;
			SceneParts.Text(panel, "BucksLabel", "Bucks:", new Vector3(100f, 320f, 0f));
			GUI3DText bucks = SceneParts.Text(panel, "Bucks", string.Empty, new Vector3(200f, 320f, 0f));
			bucks.gameObject.AddComponent<PlayerSkullies>().Type = PlayerSkullies.CashType.Hard;
		}

		static void SelectCharacter(Transform root, Camera camera)
		{
			Transform panel = BackOnly(root, camera, "SelectCharacter", "Shop", "GoShop", "GetBucks", "GoHardCashShop");
			Money(panel);
			AvatarSlider(panel, "Character", string.Empty);
		}

		/// <summary>A customization screen of one gear slot (the items' tag).</summary>
		static void SelectGear(Transform root, Camera camera, string name, string tag)
		{
			Transform panel = BackOnly(root, camera, name, "GetBucks", "GoHardCashShop", null, null);
			Money(panel);
			AvatarSlider(panel, "Gear", tag);
			// The way to the shop that SelectCharacter has (MainMenuTransitions), where the
			// not-enough-money popup of an item leads.
			root.GetComponent<GUI3DTransitionManager>().AddTransition(name, "Shop", "GoShop", true, true, true);
		}

		static GUI3DPageSlider AvatarSlider(Transform panel, string type, string tags)
		{
			GameObject go = SceneParts.Child(panel, "Items", new Vector3(0f, 10f, 0f));
			GUI3DPageSlider slider = go.AddComponent<GUI3DPageSlider>();
			slider.ObjectSize = new Vector2(900f, 460f);
			slider.ItemsCountPerWidth = 3;
			slider.ItemsCountPerHeight = 2;
			slider.SpaceBetweenItems = new Vector2(20f, 10f);
			PopulatePageSlider populate = go.AddComponent<PopulatePageSlider>();
			populate.ShopItemPrefab = (GameObject)Resources.Load(ShopPrefabs.AvatarItemPath);
			populate.Type = type;
			populate.TagFilter = tags;
			return slider;
		}
	}
}
