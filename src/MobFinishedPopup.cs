/*
 * When its popup opens, fetches the next finished mob with its reward and shows that reward. When
 * the popup closes, it clears the prize notification, adds the reward to the inventory and removes
 * the mob from the completed list.
 */
using UnityEngine;
using Fredante;

public class MobFinishedPopup : MonoBehaviour {
    public RewardGUI mobReward;
    private GUI3DPopup popup;

    private int mobId;
    private FredMobRewardData mobRewardData;

    public void OnEnable() {
        if(popup == null) {
            popup = GetComponent<GUI3DPopup>();
        }
        popup.CloseEvent += OnPopupClosed;

        // A negative id means no finished mob is pending, so the close handler then does nothing.
        mobId = FredMobCompletedMobs.GetNextFinishedAndCompletedAndValidatedMob(out mobRewardData);
        if(mobId >= 0) {
            mobReward.ShowMobReward(mobRewardData);
        }
    }

    private void OnDisable() {
        if(popup != null) {
            popup.CloseEvent -= OnPopupClosed;
        }
    }

    private void OnPopupClosed(GUI3DPopupManager.PopupResult res) {   
        if(mobId >= 0) {
            FredMobPrizeNotification.ClearFredMobChallengePrizeNotification();

            RewardsManager.AddRewardToInventory(mobRewardData);

            FredMobCompletedMobs.RemoveCompletedMob(mobId);
        }
    }
}
