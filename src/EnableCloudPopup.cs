/*
 * Handles the answer of the GUI3DPopup on the same object. Yes with network turns cloud use on,
 * saves settings and, when needed, signs the player in and then syncs game data. Yes without
 * network shows a no-internet error popup.
 */
using UnityEngine;

public class EnableCloudPopup : MonoBehaviour
{
	private GUI3DPopup popup;
	
	private void OnEnable ()
	{
		// Fetched lazily in both OnEnable and OnDisable, so the handler is added and removed on
		// the same cached popup whichever runs first.
		if (popup == null)
		{
			popup = GetComponent<GUI3DPopup>();
		}
		
		popup.CloseEvent += OnClose;
	}
	
	private void OnDisable ()
	{
		if (popup == null)
		{
			popup = GetComponent<GUI3DPopup>();
		}
		
		popup.CloseEvent -= OnClose;
	}
	
	private void OnClose (GUI3DPopupManager.PopupResult result)
	{
		if (result == GUI3DPopupManager.PopupResult.Yes)
		{
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // use cloud y logear

                    ConfigParams.Instance.useCloud = true;
                    ConfigParams.Instance.SaveSettings();

                    if (!Social.localUser.authenticated)
                    {
                        Social.localUser.Authenticate(OnAuth);
                    }
                    
                }
                else
                {
                    // aviso sin internet
                    GUI3DPopupManager.Instance.ShowPopup(
                        "Error",
                        GUI3DLocalization.Instance.GetText("Popups", "NoInternet", "!BAD_TEXT!"));
                }
		}
	}


    private void OnAuth(bool authenticated)
    {
        if (authenticated)
        {
            // Sync starts only after a successful sign-in; a failed one leaves useCloud saved as
            // true.
            PlayerAccount.GameData.Sync(OnSync);
        }
    }

    private void OnSync(bool res)
    {
        Debug.Log("Sync res: " + res);
    }
}
