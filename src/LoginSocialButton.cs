/*
 * On release, signs the player in through Social. On success it reads the GPSUser data, shows a
 * Processing popup, then creates, loads and syncs a new FF_GameData. When the sync calls back,
 * shop items are refreshed and MainMenu is reloaded. A failed sign-in shows a localized error from
 * the LoginSocial table, which Awake loads.
 */
using UnityEngine;

public class LoginSocialButton : MonoBehaviour
{
    GUI3DButton button;

    private void Awake()
    {
        GUI3DLocalization.Instance.Load("LoginSocial");
    }

	void OnEnable ()
	{
		if (button == null)
		{
			button = GetComponent<GUI3DButton>();
		}
		button.ReleaseEvent += OnRelease;
	}

	void OnDisable()
	{
		if (button == null)
		{
			button = GetComponent<GUI3DButton>();
		}
		button.ReleaseEvent -= OnRelease;
	}

	void OnRelease(GUI3DOnReleaseEvent evt)
	{
		Social.localUser.Authenticate (OnLogin);
	}

	void OnLogin( bool res )
	{
		if ( res )
		{
			OnLoginSuccess();
		}
		else
		{
			OnLoginFailed( string.Empty );
		}
	}

    void OnLoginSuccess()
    {
        Debug.Log("Login Success...");
		// The cast needs Social.localUser to be a GPSUser.
		OnRequestSuccess( ((GPSUser)Social.localUser).UserData );
    }
    void OnLoginFailed(string obj)
    {
        Debug.Log("Login Failed: " + obj);
        GUI3DPopupManager.Instance.ShowPopup("Error", GUI3DLocalization.Instance.GetText("LoginSocial", "CouldntLoginGooglePlus", "!BAD_TEXT!"));
    }
    void OnRequestSuccess(SocialUserData obj)
    {
        Debug.Log("OnRequestSuccess...");
        GUI3DPopupManager.Instance.ShowPopup("Processing");

        // Load and Sync act on a new instance that replaces the game data held before.
        PlayerAccount.GameData = new FF_GameData();
        PlayerAccount.GameData.Load();

        PlayerAccount.GameData.Sync( OnSync );
	}

	void OnSync( bool res )
    {
        MonoBehaviorSingletonCreate<Shop>.Instance.RefreshItems();
        // Runs whatever the sync result was, so the menu is rebuilt from the refreshed shop and
        // game data either way.
        Loader.LoadLevel("MainMenu");
    }

	void OnReadData( bool res, string data )
	{
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
	}

    void OnRequestFailed(string obj)
    {
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
        GUI3DPopupManager.Instance.ShowPopup("Error", GUI3DLocalization.Instance.GetText("LoginSocial", "CouldntRequestUserInfo", "!BAD_TEXT!"));
    }
}
