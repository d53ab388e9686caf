/*
 * Opens the daily offer popup when the button is released. When the current sale has expired and
 * the device is online, it first fetches a fresh offer behind a Processing popup. OnGetOffer
 * closes that popup, then either stores and shows the offer or shows an error. ShowDailyOffer
 * looks up the sale's shop item and passes it, with its HD icon, to the popup. Closing with Yes
 * equips or selects the item once it is bought and slides the panel out.
 */
using UnityEngine;
using Gts.v1;

public class DailyOfferButton : MonoBehaviour {
    public GUI3DTransition PanelTransition;

    GUI3DButton button;

    #region Unity events
    // Use this for initialization
    void OnEnable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }

        button.ReleaseEvent += OnRelease;
    }

    void OnDisable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }

        button.ReleaseEvent -= OnRelease;
    }
    #endregion

    void OnRelease(GUI3DOnReleaseEvent evt) {
        // An unexpired sale is shown as it is; offline, the stored sale is shown even if expired,
        // since no new one can be fetched.
        if(!MonoBehaviorSingletonCreate<SalesManager>.Instance.CurrentSale.HasExpired() || Application.internetReachability == NetworkReachability.NotReachable) {
            ShowDailyOffer();
        }
        else {
            DailyOffer.Instance.GetOffer(OnGetOffer);
            GUI3DPopupManager.Instance.ShowPopup("Processing");
        }
    }

    void OnGetOffer(bool res, DailyOfferInfo doi) {
        // The Processing popup is closed first in both outcomes so that the result popup replaces
        // it.
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);

        if(res) {
            MonoBehaviorSingletonCreate<SalesManager>.Instance.SetDailyOffer(doi);
            ShowDailyOffer();
        }
        else {
            // On failure the shop items are refreshed and a localised error is shown; the stored
            // sale is left unchanged.
            MonoBehaviorSingletonCreate<Shop>.Instance.RefreshItems();
            GUI3DPopupManager.Instance.ShowPopup("Error", GUI3DLocalization.Instance.GetText("DailyOffer", "NoOfferError", "!BAD_TEXT!"));
        }
    }

    void ShowDailyOffer() {
        // Uses whatever sale the manager holds now, which OnGetOffer has just replaced when a
        // fetch succeeded.
        ItemInfo item = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(MonoBehaviorSingletonCreate<SalesManager>.Instance.CurrentSale.itemId);

        GUI3DSkinType iconskin = GUI3DGlobalParameters.Instance.GetSkinType(item.HdPictureGroup, item.HdPictureName);

        GUI3DPopupManager.Instance.ShowPopup("DailyOffer", iconskin, OnCloseBuyPopup, item);
    }

    private void OnCloseBuyPopup(GUI3DPopupManager.PopupResult result) {
        if(result == GUI3DPopupManager.PopupResult.Yes) {
            // Acts only in the main menu or when no mob is active; otherwise a Yes closes the
            // popup without changing equipment.
            if(Loader.GetLevel() == "MainMenu" || !MobMissionManager.Instance.IsMobActive) {
                ItemInfo item = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(MonoBehaviorSingletonCreate<SalesManager>.Instance.CurrentSale.itemId);

                // Only a bought item is used; equippable is tested before selectable, so an item
                // that is both only gets equipped, and the panel slides out only in this branch.
                if(item.Purchased) {
                    if(item.Equippable) {
                        MonoBehaviorSingletonCreate<Shop>.Instance.Equip(item);
                    }
                    else if(item.Selectable) {
                        MonoBehaviorSingletonCreate<Shop>.Instance.Select(item);
                    }
                    
                    if(PanelTransition != null) {
                        PanelTransition.StartOutroTransition();
                    }
                }
            }
        }
    }
}
