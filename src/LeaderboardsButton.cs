/*
 * Opens the leaderboard or achievements screen when its GUI3D button is released, signing the
 * player in first if needed. With no connectivity it shows an error. Otherwise it cancels the
 * button's own actions, makes SocialAndroid the social backend, and reaches OnAuth either through
 * Authenticate or directly. OnAuth opens the chosen screen and closes the popup. If no callback
 * arrives, Update closes the Processing popup after the timeout.
 */
using UnityEngine;

public class LeaderboardsButton : MonoBehaviour
{
    public enum Tab
    {
        Leaderboards = 0,
        Achievements = 1
    }

    /// <summary>
    /// Decides which screen OnAuth opens.
    /// </summary>
    public Tab OpenType = Tab.Leaderboards;

    private const float TIMEOUT = 10f;
    GUI3DButton button;

    float timeCounter = 0f;
    
    /// <summary>
    /// popup marks a sign-in popup that Update may still need to close. tryAuth marks a release
    /// waiting for OnAuth, so only a callback during that wait opens a screen.
    /// </summary>
    bool popup = false;
    bool tryAuth = false;

    public bool checkFacebook = true;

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
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Cancelling the button's own transition leaves only the error popup on screen.
            button.CancelActions = true;
            GUI3DPopupManager.Instance.ShowPopup("Error", "Internet connection unavailable", "Error");
        }
        else if (!checkFacebook || !Social.localUser.authenticated)
        {
            // Reached when checkFacebook is off or the user is signed out. With checkFacebook on
            // and a signed-in user the release does nothing here, and the button's own actions
            // run.
            button.CancelActions = true;

            tryAuth = true;
            
			// Every later Authenticate and Show*UI call goes through this SocialAndroid instance.
			if (Social.Active == null || !(Social.Active is SocialAndroid))
			{
				Social.Active = new SocialAndroid();
			}
            // timeCounter is reset only here, so the ten seconds count from the latest release.
            popup = true;
            timeCounter = 0f;

			if (!Social.localUser.authenticated)
			{
	            GUI3DPopupManager.Instance.ShowPopup("Processing");
				Social.localUser.Authenticate(OnAuth);
			}
			else
			{
				OnAuth(true);
			}
        }
	}

    void OnSocialLogin(GUI3DPopupManager.PopupResult res)
    {
        if (res == GUI3DPopupManager.PopupResult.Yes)
        {
			if (Social.localUser.authenticated)
            {
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition(button.ExcuteTransition, false);
            }
        }
    }

    /// <summary>
    /// On success during a pending release it opens the chosen screen. In every case it clears the
    /// pending flags and closes the current popup with Yes.
    /// </summary>
    public void OnAuth( bool success )
	{
		if ( success && tryAuth )
		{
			if ( OpenType == Tab.Leaderboards )
			{
				Social.ShowLeaderboardUI();
			}
			else if ( OpenType == Tab.Achievements )
			{
				Social.ShowAchievementsUI();
			}
		}
		tryAuth = false;
		GUI3DPopupManager.Instance.CloseCurrentPopup( GUI3DPopupManager.PopupResult.Yes );
        popup = false;
	}

	// Update is called once per frame
    public void Update () {
        timeCounter += Time.deltaTime;
        // If Authenticate never calls back, the Processing popup closes on the first frame past 10
        // seconds.
        if (timeCounter > TIMEOUT && popup)
        {
            GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Yes);
            popup = false;
            tryAuth = false;
        }
	}
}
