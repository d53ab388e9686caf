/*
 * Plays the daily offer panel's intro on enable when a sale is running and unexpired, the shop is
 * available and the sale's item is not yet bought; when the item is bought, the transition is
 * disabled and reset.
 */
using UnityEngine;
using Gts.v1;

public class DailyOfferPanelEnabler : MonoBehaviour {

    GUI3DTransition transition;
    
    #region Unity events
    void OnEnable() {
        if(transition == null) {
            transition = GetComponent<GUI3DTransition>();
        }

        // With no sale manager, no sale, an expired sale or an unavailable shop, the transition
        // keeps whatever state it had.
        if(MonoBehaviorSingletonCreate<SalesManager>.Instance != null && MonoBehaviorSingletonCreate<SalesManager>.Instance.CurrentSale != null) {
            if(MonoBehaviorSingletonCreate<SalesManager>.Instance.CurrentSale.HasExpired() == false && MonoBehaviorSingletonCreate<Shop>.IsAvailable() == true) {
                ItemInfo item = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(MonoBehaviorSingletonCreate<SalesManager>.Instance.CurrentSale.itemId);

                if(item.Purchased == false) {
                    transition.Enabled = true;
                    transition.StartIntroTransition();
                }
                else {
                    transition.Enabled = false;
                    transition.Reset();
                }
            }
        }
    }
    #endregion
}
