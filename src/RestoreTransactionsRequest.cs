/*
 * Restores store purchases after a Yes answer. It shows a Processing popup while the shop
 * restores, then closes it on success, or closes it and shows the error text on failure.
 */
using UnityEngine;

public class RestoreTransactionsRequest : MonoBehaviour {
    void Start() {

    }

    private void OnPopupRes(GUI3DPopupManager.PopupResult res) {
        if(res == GUI3DPopupManager.PopupResult.Yes) {
            GUI3DPopupManager.Instance.ShowPopup("Processing");

            MonoBehaviorSingletonCreate<Shop>.Instance.RestoreTransactions(OnRestoreSuccess, OnRestoreError);
        }
    }

    private void OnRestoreSuccess() {
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Yes);
    }

    private void OnRestoreError(string error) {
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Yes);

        GUI3DPopupManager.Instance.ShowPopup("Error", error);
    }
}
