/*
 * Runs the rate-the-game popup. The don't-show-again checkbox appears only if the player was asked
 * before, and the close result decides between opening the store, asking later and never asking
 * again.
 */
using UnityEngine;

public class RateUsPopUp : MonoBehaviour {
    private GUI3DPopup popup;

    public GUI3DCheckbox DontShowAgain;

    public string URL_IPhone = "https://itunes.apple.com/app/idYOUR_APP_ID";
    public string URL_Android = "market://details?id=";

    private void OnEnable() {
        if(popup == null) {
            popup = GetComponent<GUI3DPopup>();
        }
        popup.CloseEvent += OnClose;

        if(ConfigParams.Instance.rateAsked)
            DontShowAgain.SetVisible(true);
        else
            DontShowAgain.SetVisible(false);
    }

    private void OnDisable() {
        if(popup == null) {
            popup = GetComponent<GUI3DPopup>();
        }
        popup.CloseEvent -= OnClose;
    }


    /// <summary>
    /// Yes opens the store page and records the rating. Cancel asks again later, or stops asking if
    /// the box is ticked. Any other result stops asking at once.
    /// </summary>
    private void OnClose(GUI3DPopupManager.PopupResult result) {
        if(result == GUI3DPopupManager.PopupResult.Yes) {
            Application.OpenURL(URL_Android);
            ConfigParams.Instance.RateGame();
        }
        else if(result == GUI3DPopupManager.PopupResult.Cancel) {
            if(DontShowAgain.Checked)
                ConfigParams.Instance.NeverAskForRate();
            else
                ConfigParams.Instance.RateQuestionAsked();
        }
        else {
            ConfigParams.Instance.NeverAskForRate();
        }
    }
}
