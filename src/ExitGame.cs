/*
 * Watches for the Escape key while the MainMenu screen is active, and holds a handler that tests
 * for a Yes popup result.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour {
    #region Unity events
    void Update() {
        if(GUI3DManager.Instance.IsActive("MainMenu") && Input.GetKeyDown(KeyCode.Escape)) {
        }
    }
    #endregion

    void OnExit(GUI3DPopupManager.PopupResult res) {
        if(res == GUI3DPopupManager.PopupResult.Yes) {
        }
    }
}
