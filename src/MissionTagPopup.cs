/*
 * Fills a popup with a mission's name and tag text. When the player answers Yes to a shop mission
 * during gameplay, it moves to the shop and opens the matching tab. The mission is read on enable,
 * OnClose picks a tab and item, and the transition callback opens it. The chosen tab and item are
 * kept in fields so they are still available when the callback runs.
 */
using UnityEngine;

public class MissionTagPopup : MonoBehaviour {

	private GUI3DPopup popup;
	private Mission mission;
	private ShopGUI.ShopTab shopTab;
	private int shopItemId;

	void OnEnable() {
		if (popup == null) {
			popup = GetComponent<GUI3DPopup>();
		}

		// Params[0] has to be a Mission. Any other value leaves the title and text unchanged, but
		// the close handler is still attached.
		if (popup != null && popup.Params != null && popup.Params.Length >= 1) {
			mission = popup.Params[0] as Mission;
			
			if (mission != null) {
				if (popup.Title != null) {
					popup.Title.Text = mission.ReplaceWildcardsInName(mission.GetName());
				}
				
				if (popup.TextField != null) {
					if (mission.HasTag()) {
						popup.TextField.Text = mission.GetTagDescription();
					}
				}
			}

			// This subscription is paired with the removal in OnDisable, so each enable adds only
			// one handler.
			popup.CloseEvent += OnClose;
		}
	}

	void OnDisable() {
		if (popup == null) {
			popup = GetComponent<GUI3DPopup>();
		}
		
		popup.CloseEvent -= OnClose;
	}

	void OnClose(GUI3DPopupManager.PopupResult result) {
		// Only a Yes answer for a MissionShop while the in-game scene is active leads to the shop.
		// Every other result does nothing.
		if(result == GUI3DPopupManager.PopupResult.Yes &&
		   mission is MissionShop &&
		   SceneUtils.IsCurrentSceneInGame()) {
			MissionShop missionShop = (MissionShop)mission;
			shopTab = ShopGUI.ShopTab.None;
			// -1 means no particular item is selected. Only the id-109 branch replaces it.
			shopItemId = -1;

			switch(missionShop.missionType) {
			  case MissionShopType.Buy:
				// The mission stores the item id as a string, so it is compared with "109" in text
				// form.
				if (missionShop.shopItemId == 109.ToString()) {
					shopTab = ShopGUI.ShopTab.Upgrades;
					shopItemId = 109;
				} else if (missionShop.shopItemType == "Upgrade") {
					shopTab = ShopGUI.ShopTab.Upgrades;
				} else {
					shopTab = ShopGUI.ShopTab.Characters;
				}
				break;
			  case MissionShopType.SpendCash:
				shopTab = ShopGUI.ShopTab.Characters;
				break;
			  case MissionShopType.MaxOutUpgrade:
				shopTab = ShopGUI.ShopTab.Upgrades;
				break;
			}

			// A mission type not covered above leaves the tab at None, and then no transition
			// starts.
			if(shopTab != ShopGUI.ShopTab.None) {
				MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoShop", OnShopTransitionEndSwitchToShopTab);
			}
		}
	}

	void OnShopTransitionEndSwitchToShopTab(bool res) {
		// This runs after the "GoShop" transition. It uses the tab and item stored by OnClose and
		// does nothing if the transition reports failure or no ShopGUI instance exists.
		if(res && MonoBehaviorSingletonGUI3D<ShopGUI>.Instance) {
			MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(shopTab, shopItemId);
		}
	}
}
