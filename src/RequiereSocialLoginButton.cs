/*
 * Requires a social login before a button's transitions can run. Outside the editor, it cancels
 * the button's actions when the device is offline or the user is not signed in, and shows an error
 * or a login popup instead.
 */
using UnityEngine;

public class RequiereSocialLoginButton : MonoBehaviour {
    private GUI3DButton button;

    private void OnEnable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent += OnRelease;
    }

    private void OnDisable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent -= OnRelease;
    }

    void OnRelease(GUI3DOnReleaseEvent evt) {
        // In the editor every check is skipped and the transitions run normally.
        if(Application.isEditor) {
            Debug.LogWarning("The Cheat Console requires be logged in Facebook. The editor bypass this check.");
        }
        else if(Application.internetReachability == NetworkReachability.NotReachable) {
            button.CancelActions = true;
            GUI3DPopupManager.Instance.ShowPopup("Error", "Internet connection unavailable", "Error");
        }
        else if(!Social.localUser.authenticated) {
            button.CancelActions = true;
            GUI3DPopupManager.Instance.ShowPopup("SocialLogin", OnSocialLogin);
        }
    }

    /// <summary>
    /// Because the first press had its actions cancelled, a Yes answer followed by a successful
    /// sign-in runs the button's own transition directly.
    /// </summary>
    private void OnSocialLogin(GUI3DPopupManager.PopupResult res) {
        if(res == GUI3DPopupManager.PopupResult.Yes && Social.localUser.authenticated) {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition(button.ExcuteTransition, false);
        }
    }
}
