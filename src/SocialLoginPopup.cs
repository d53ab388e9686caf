/*
 * When the login popup closes with Yes and the device is online, the social user is authenticated.
 * On success, a Processing popup is shown and PlayerAccount.GameData is replaced with a new
 * FF_GameData, which is loaded and then synced. Afterwards the shop is refreshed and MainMenu is
 * reloaded, whatever the sync result.
 */
using UnityEngine;

public class SocialLoginPopup : MonoBehaviour
{
    private GUI3DPopup popup;

    void Awake()
    {
        // The LoginSocial texts are loaded up front, so the failure popups can read them.
        GUI3DLocalization.Instance.Load("LoginSocial");
    }

    private void OnEnable()
    {
        if (popup == null)
        {
            popup = GetComponent<GUI3DPopup>();
        }

        popup.CloseEvent += new GUI3DPopup.OnClose(OnClose);
    }

    private void OnDisable()
    {
        if (popup == null)
        {
            popup = GetComponent<GUI3DPopup>();
        }
        popup.CloseEvent -= new GUI3DPopup.OnClose(OnClose);
    }

    private void OnClose(GUI3DPopupManager.PopupResult result)
    {
        // Only Yes does anything; any other result just lets the popup close.
        if (result == GUI3DPopupManager.PopupResult.Yes)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                Social.localUser.Authenticate(OnAuth);
            }
            else
            {
                GUI3DPopupManager.Instance.ShowPopup("Error", GUI3DLocalization.Instance.GetText("Popups", "NoInternet"));
            }
        }
    }

    private void OnAuth(bool res)
    {
        if (res)
        {
            OnLoginSuccess();
        }
        else
        {
            OnLoginFailed(string.Empty);
        }
    }

    private void OnLoginSuccess()
    {
        Debug.Log("Login Success...");

        // if we implement other social network, need to add here

        OnRequestSuccess(((GPSUser)Social.localUser).UserData);
    }

    private void OnLoginFailed(string obj)
    {
        Debug.Log("Login Failed: " + obj);
        GUI3DPopupManager.Instance.ShowPopup("Error", GUI3DLocalization.Instance.GetText("LoginSocial", "CouldntLoginGooglePlus"));
    }

    private void OnRequestSuccess(SocialUserData obj)
    {
        GUI3DPopupManager.Instance.ShowPopup("Processing");

        // A new game data object replaces the current one before the load and sync.
        PlayerAccount.GameData = new FF_GameData();
        PlayerAccount.GameData.Load();
        PlayerAccount.GameData.Sync(OnSync);
    }

    private void OnSync(bool res)
    {
        // The sync result is ignored. Reloading MainMenu rebuilds the menu from the refreshed shop
        // and data.
        Shop.Instance.RefreshItems();
        Loader.LoadLevel("MainMenu");
    }

    private void OnRequestFailed(string obj)
    {
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
        GUI3DPopupManager.Instance.ShowPopup("Error", GUI3DLocalization.Instance.GetText("LoginSocial", "CouldntRequestUserInfo"));
    }
}
