/*
 * When the menu starts on Android or iOS after returning from another level, with Tapjoy connected
 * and interstitials enabled, it fetches and shows a full-screen ad. It then reads the tap points
 * the player has earned, spends them all and credits them as hard cash. Every path ends in
 * SocialCheck, which sends the menu to the social login screen once per session or else straight
 * to the main menu. Each step subscribes to static SolnoLioTapJoy events and removes its handlers
 * inside the callback. Update abandons an ad request after TimeOut seconds, using
 * waitingInterstitial and lastTime. On iOS it also starts Game Center sign-in at start and on
 * resume.
 */
using UnityEngine;

public class SocialChecker : MonoBehaviour
{
    /// <summary>
    /// Seconds of real time, so a paused or scaled time does not stretch the wait.
    /// </summary>
    const float TimeOut = 5.0f;

    /// <summary>
    /// Tap-point balance read from the server. It is credited once the spend succeeds and then
    /// reset to 0.
    /// </summary>
    private int count;
    private bool waitingInterstitial;
    private float lastTime;

    #region MonoBehaviour methods
    void Awake()
    {

    }

    void Start()
    {
        waitingInterstitial = false;
        bool showingAd = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The last level must be neither empty nor "MainMenu", so the ad is shown only when
            // arriving from another scene.
            if (SolnoLioTapJoy.Instance.IsConnected && Loader.GetLastLevel() != string.Empty && Loader.GetLastLevel() != "MainMenu" &&
                StartupInfoManager.IsStartupInfoAvailable() && StartupInfoManager.StartupInfo != null && StartupInfoManager.StartupInfo.interstitialsEnabled)
            {
                ShowFullScreenAd();
                showingAd = true;
            }
        }

        // When an ad is requested, SocialCheck is postponed until the ad flow finishes, fails or
        // times out.
        if (!showingAd)
        {
            SocialCheck();
        }

        if(ConfigParams.Instance.useGameCenter)
        {
            // Sign-in needs Game Center enabled, an iPhone, a network connection and a local user
            // who is not yet signed in. OnAuth ignores the result.
            if (Application.platform == RuntimePlatform.IPhonePlayer && Application.internetReachability != NetworkReachability.NotReachable && !Social.localUser.authenticated)
            {
                Social.localUser.Authenticate(OnAuth);
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause && ConfigParams.Instance.useGameCenter)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer && Application.internetReachability != NetworkReachability.NotReachable && !Social.localUser.authenticated)
            {
                Social.localUser.Authenticate(OnAuth);
            }
        }
    }

    public void OnAuth(bool s)
    {
    }
    #endregion

    private void ShowFullScreenAd()
    {
        // The timeout is measured from the moment the request is sent.
        lastTime = Time.realtimeSinceStartup;

        waitingInterstitial = true;
        SolnoLioTapJoy.getFullScreenAdSucceeded += OnFullScreenAdSucceeded;
        SolnoLioTapJoy.getFullScreenAdFailed += OnFullScreenAdFailed;
        SolnoLioTapJoy.Instance.GetFullScreenAd();
    }

    private void OnFullScreenAdSucceeded()
    {
        waitingInterstitial = false;
        // Both request handlers are removed, so neither a late failure nor the Update timeout can
        // also run SocialCheck.
        SolnoLioTapJoy.getFullScreenAdSucceeded -= OnFullScreenAdSucceeded;
        SolnoLioTapJoy.getFullScreenAdFailed -= OnFullScreenAdFailed;

        SolnoLioTapJoy.viewClosed += OnViewClosed;
        SolnoLioTapJoy.Instance.ShowFullScreenAd();
    }

    private void OnFullScreenAdFailed()
    {
        waitingInterstitial = false;
        SolnoLioTapJoy.getFullScreenAdSucceeded -= OnFullScreenAdSucceeded;
        SolnoLioTapJoy.getFullScreenAdFailed -= OnFullScreenAdFailed;
        SocialCheck();
    }

    private void OnViewClosed(TapjoyViewType obj)
    {
        // Only a closed full-screen ad moves on to collecting tap points. Any other view type only
        // removes the handler, and no transition follows.
        SolnoLioTapJoy.viewClosed -= OnViewClosed;
        if (obj == TapjoyViewType.FULL_SCREEN_AD)
        {
            // Pending earnings are reset; the balance is then read from the server.
            if (SolnoLioTapJoy.Instance.PendingEarnings > 0)
            {
                SolnoLioTapJoy.Instance.ResetPendingEarnings();
            }

            SpendTapPoints();
        }
    }

    private void EarnReward()
    {
        GetTapPoints();
    }

    private void SpendTapPoints()
    {
        // The Processing popup stays open until OnSuccess, OnSpendSuccess or OnError closes it.
        GUI3DPopupManager.Instance.ShowPopup("Processing");
        GetTapPoints();
    }

    private void GetTapPoints()
    {
        SolnoLioTapJoy.getTapPointsSucceeded += OnSuccess;
        SolnoLioTapJoy.getTapPointsFailed += OnError;
        SolnoLioTapJoy.Instance.GetTapPoints();
    }

    /// <summary>
    /// If the server reports 50, an earn event for 50 is dispatched and 50 points are spent. After
    /// the spend succeeds, 50 is added to hard cash. A balance of 0 closes the Processing popup,
    /// and its close callback runs SocialCheck.
    /// </summary>
    private void OnSuccess(int value)
    {
        SolnoLioTapJoy.getTapPointsSucceeded -= OnSuccess;
        SolnoLioTapJoy.getTapPointsFailed -= OnError;

        count = value;

        if (count != 0)
        {
            SolnoLioTapJoy.spendTapPointsSucceeded += OnSpendSuccess;
            SolnoLioTapJoy.spendTapPointsFailed += OnError;
            GameEventDispatcher.Dispatch(null, new OfferWallEarnCurrencyEvent(value));
            SolnoLioTapJoy.Instance.SpendTapPoints(value);
        }
        else
        {
            GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Cancel, OnClose);
        }
    }

    private void OnSpendSuccess(int value)
    {
        SolnoLioTapJoy.spendTapPointsSucceeded -= OnSpendSuccess;
        SolnoLioTapJoy.spendTapPointsFailed -= OnError;
        // The Processing popup is closed before the reward popup opens. The reward popup's close
        // callback continues to SocialCheck.
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Cancel);
        if (count != 0)
        {
            GameDataBase<GameData>.Instance.PlayerHardCash += count;
            GUI3DPopupManager.Instance.ShowPopup("OfferWallReward", OnClose, count);
            count = 0;
        }
        else
        {
            SocialCheck();
        }
    }

    private void OnClose(GUI3DPopupManager.PopupResult res)
    {
        SocialCheck();
    }

    /// <summary>
    /// This handler serves both the get failure and the spend failure, so it removes all four
    /// handlers no matter which step failed. Closing the error popup continues to SocialCheck.
    /// </summary>
    private void OnError()
    {
        SolnoLioTapJoy.getTapPointsSucceeded -= OnSuccess;
        SolnoLioTapJoy.getTapPointsFailed -= OnError;
        SolnoLioTapJoy.spendTapPointsSucceeded -= OnSpendSuccess;
        SolnoLioTapJoy.spendTapPointsFailed -= OnError;
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Cancel);
        GUI3DPopupManager.Instance.ShowPopup("Error", "An error has occurred.", OnClose);
    }

    /// <summary>
    /// The login screen is offered at most once per session count. A stored 4 with sessionsCount 5
    /// stores 5 and goes to GoLoginSocial if the user is not signed in. The default of -1 means it
    /// has never been shown. When offline, nothing is stored, so the check runs again on the next
    /// visit.
    /// </summary>
    private void SocialCheck()
    {
        waitingInterstitial = false;
        int lastShown = PlayerPrefsWrapper.GetInt("FacebookPopupSession", -1);
        if (lastShown != ConfigParams.Instance.sessionsCount && Application.internetReachability != NetworkReachability.NotReachable)
        {
            PlayerPrefsWrapper.SetInt("FacebookPopupSession", ConfigParams.Instance.sessionsCount);
            if (!Social.localUser.authenticated)
            {
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoLoginSocial");
            }
            else
            {
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMainMenu");
            }
        }
        else
        {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMainMenu");
        }
    }

    private void Update()
    {
        // After 5 seconds with no ad callback, the handlers are removed and the menu moves on, so
        // a late answer no longer reaches this object.
        if (waitingInterstitial && Time.realtimeSinceStartup - lastTime >= TimeOut)
        {
            waitingInterstitial = false;
            SolnoLioTapJoy.getFullScreenAdSucceeded -= OnFullScreenAdSucceeded;
            SolnoLioTapJoy.getFullScreenAdFailed -= OnFullScreenAdFailed;
            SocialCheck();
        }
    }
}
