/*
 * Persistent singleton that wraps TapjoyPlugin. It chooses the app credentials for the running
 * platform, connects at Start, and re-raises each plugin event through a static event of its own,
 * so listeners need not subscribe to the plugin. Awake subscribes the Handle methods once for the
 * surviving instance, and each one forwards its event only when someone listens. It also tracks
 * connection state. After each successful connect it fetches the tap point balance once and keeps
 * it as pending earnings until ResetPendingEarnings clears it. The public wrapper methods pass
 * straight through to the plugin.
 */
using UnityEngine;
using System;

public class SolnoLioTapJoy : MonoBehaviour
{
    /// <summary>
    /// Credentials used by Start. Awake overwrites them with the Android or iPhone pair on those
    /// platforms and leaves them as set on any other platform.
    /// </summary>
    public string AppId;
    public string SecretKey;

    public string AppIdAndroid;
    public string SecretKeyAndroid;
    public string AppIdIPhone;
    public string SecretKeyIPhone;

    #region Events
    /// <summary>
    /// Static so listeners can subscribe without an instance. Each is raised by the matching Handle
    /// method below.
    /// </summary>
    public static event Action connectCallSucceeded;
    public static event Action connectCallFailed;
    public static event Action<int> getTapPointsSucceeded;
    public static event Action getTapPointsFailed;
    public static event Action<int> spendTapPointsSucceeded;
    public static event Action spendTapPointsFailed;
    public static event Action awardTapPointsSucceeded;
    public static event Action awardTapPointsFailed;
    public static event Action<int> tapPointsEarned;

    // enable these events to be notified for each ad type
    public static event Action getFullScreenAdSucceeded;
    public static event Action getFullScreenAdFailed;
    public static event Action getDailyRewardAdSucceeded;
    public static event Action getDailyRewardAdFailed;
    public static event Action getDisplayAdSucceeded;
    public static event Action getDisplayAdFailed;
    public static event Action videoAdStarted;
    public static event Action videoAdFailed;
    public static event Action videoAdCompleted;

    /// <summary>
    /// Carry the view type reported by the plugin unchanged.
    /// </summary>
    public static event Action<TapjoyViewType> viewOpened;
    public static event Action<TapjoyViewType> viewClosed;
    #endregion

    /// <summary>
    /// The single live component, set in Awake or created by the Instance getter.
    /// </summary>
    private static SolnoLioTapJoy instance = null;
    private bool isConnected = false;
    /// <summary>
    /// Balance read by the first tap point fetch after a connect. It stays until
    /// ResetPendingEarnings runs or the next connect's fetch replaces it.
    /// </summary>
    private int pendingEarnings = 0;

    public bool IsConnected {
		get {
			// Losing reachability clears the flag. It stays false until the plugin reports another
			// successful connect, even after the network returns.
			if(Application.internetReachability == NetworkReachability.NotReachable)
				isConnected = false;
			return isConnected;
		}
	}

    void Awake()
    {
        // A second copy destroys its GameObject and returns before subscribing, so each plugin
        // event is forwarded only once.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            AppId = AppIdAndroid;
            SecretKey = SecretKeyAndroid;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AppId = AppIdIPhone;
            SecretKey = SecretKeyIPhone;
        }
        instance = this;
        // Kept across scene loads so the plugin subscriptions below stay attached to a live
        // object.
        DontDestroyOnLoad(gameObject);

        TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
        TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
        TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
        TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
        TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
        TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
        TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
        TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;
        TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;
        TapjoyPlugin.getFullScreenAdSucceeded += HandleGetFullScreenAdSucceeded;
        TapjoyPlugin.getFullScreenAdFailed += HandleGetFullScreenAdFailed;
        TapjoyPlugin.getDailyRewardAdSucceeded += HandleGetDailyRewardAdSucceeded;
        TapjoyPlugin.getDailyRewardAdFailed += HandleGetDailyRewardAdFailed;
        TapjoyPlugin.getDisplayAdSucceeded += HandleGetDisplayAdSucceeded;
        TapjoyPlugin.getDisplayAdFailed += HandleGetDisplayAdFailed;
        TapjoyPlugin.videoAdStarted += HandleVideoAdStarted;
        TapjoyPlugin.videoAdFailed += HandleVideoAdFailed;
        TapjoyPlugin.videoAdCompleted += HandleVideoAdCompleted;
        TapjoyPlugin.viewOpened += HandleViewOpened;
        TapjoyPlugin.viewClosed += HandleViewClosed;
    }

    void Start()
    {
        // Connects with the credentials Awake selected.
        RequestTapjoyConnect(AppId, SecretKey);
    }

    public static SolnoLioTapJoy Instance {
        get {
            // With no instance, creates a GameObject and adds the component. Unity runs Awake
            // during AddComponent on an active object, so credentials and subscriptions are in
            // place before this returns; Start connects later.
            if (instance == null)
            {
                GameObject obj = new GameObject();
                obj.name = "SolnoLioTapJoy";
                instance = obj.AddComponent<SolnoLioTapJoy>();
            }
			return instance;
		}
	}   // Instance

    public int PendingEarnings {
        get { return pendingEarnings; }
    }

    public void ResetPendingEarnings()
    {
        pendingEarnings = 0;
    }

    #region Wrapper implementation
    public void RequestTapjoyConnect()
    {
        RequestTapjoyConnect(AppId, SecretKey);
    }
    public void RequestTapjoyConnect(string appID, string secretKey)
    {
        // Adds the one-shot FirstTimeConnect before connecting. Events keep duplicate handlers, so
        // each call adds one more copy, and each copy removes itself when it runs.
        TapjoyPlugin.connectCallSucceeded += FirstTimeConnect;
        TapjoyPlugin.RequestTapjoyConnect(appID, secretKey);
    }
    public void ActionComplete(string actionID)
    {
        TapjoyPlugin.ActionComplete(actionID);
    }
    public void SetUserID(string userID)
    {
        TapjoyPlugin.SetUserID(userID);
    }        
    public void ShowOffers()
    {
        TapjoyPlugin.ShowOffers();
    }
    public void GetFullScreenAd()
    {
        TapjoyPlugin.GetFullScreenAd();
    }
    public void ShowFullScreenAd()
    {
        TapjoyPlugin.ShowFullScreenAd();
    }
    public void GetTapPoints()
    {
        TapjoyPlugin.GetTapPoints();
    }
    public void SpendTapPoints(int points)
    {
        TapjoyPlugin.SpendTapPoints(points);
    }
    public void AwardTapPoints(int points)
    {
        TapjoyPlugin.AwardTapPoints(points);
    }
    public int QueryTapPoints()
    {
        return TapjoyPlugin.QueryTapPoints();
    }
    public void GetDisplayAd()
    {
        TapjoyPlugin.GetDisplayAd();
    }
    public void MoveDisplayAd(int x, int y)
    {
        TapjoyPlugin.MoveDisplayAd(x, y);
    }
    #endregion

    void HandleTapjoyConnectSuccess()
    {
        isConnected = true;
        if (connectCallSucceeded != null)
            connectCallSucceeded();
    }

    /// <summary>
    /// After a successful connect, asks for the balance once with OnGetTapPoints listening. The
    /// general getTapPointsSucceeded event fires for this fetch as well.
    /// </summary>
    void FirstTimeConnect()
    {
        TapjoyPlugin.connectCallSucceeded -= FirstTimeConnect;
        TapjoyPlugin.getTapPointsSucceeded += OnGetTapPoints;
        TapjoyPlugin.GetTapPoints();
    }

    void OnGetTapPoints(int points)
    {
        // Unsubscribes first so that later balance fetches do not overwrite pendingEarnings.
        TapjoyPlugin.getTapPointsSucceeded -= OnGetTapPoints;
        pendingEarnings = points;
    }

    void HandleTapjoyConnectFailed()
    {
        // Makes IsConnected read false until a later success.
        isConnected = false;
        if (connectCallFailed != null)
            connectCallFailed();
    }
    void HandleGetTapPointsSucceeded(int obj)
    {
        if (getTapPointsSucceeded != null)
            getTapPointsSucceeded(obj);
    }
    void HandleGetTapPointsFailed()
    {
        if (getTapPointsFailed != null)
            getTapPointsFailed();
    }
    void HandleSpendTapPointsSucceeded(int obj)
    {
        if (spendTapPointsSucceeded != null)
            spendTapPointsSucceeded(obj);
    }
    void HandleSpendTapPointsFailed()
    {
        if (spendTapPointsFailed != null)
            spendTapPointsFailed();
    }
    void HandleAwardTapPointsSucceeded()
    {
        if (awardTapPointsSucceeded != null)
            awardTapPointsSucceeded();
    }
    void HandleAwardTapPointsFailed()
    {
        if (awardTapPointsFailed != null)
            awardTapPointsFailed();
    }
    void HandleTapPointsEarned(int obj)
    {
        // The amount earned is ignored. Listeners receive the full current balance from
        // QueryTapPoints instead.
        if (tapPointsEarned != null)
            tapPointsEarned(TapjoyPlugin.QueryTapPoints());
    }
    void HandleGetFullScreenAdSucceeded()
    {
        if (getFullScreenAdSucceeded != null)
            getFullScreenAdSucceeded();
    }
    void HandleGetFullScreenAdFailed()
    {
        if (getFullScreenAdFailed != null)
            getFullScreenAdFailed();
    }
    void HandleGetDailyRewardAdSucceeded()
    {
        if (getDailyRewardAdSucceeded != null)
            getDailyRewardAdSucceeded();
    }
    void HandleGetDailyRewardAdFailed()
    {
        if (getDailyRewardAdFailed != null)
            getDailyRewardAdFailed();
    }
    void HandleGetDisplayAdSucceeded()
    {
        if (getDisplayAdSucceeded != null)
            getDisplayAdSucceeded();
    }
    void HandleGetDisplayAdFailed()
    {
        if (getDisplayAdFailed != null)
            getDisplayAdFailed();
    }
    void HandleVideoAdStarted()
    {
        if (videoAdStarted != null)
            videoAdStarted();
    }
    void HandleVideoAdFailed()
    {
        if (videoAdFailed != null)
            videoAdFailed();
    }
    void HandleVideoAdCompleted()
    {
        if (videoAdCompleted != null)
            videoAdCompleted();
    }
    void HandleViewOpened(TapjoyViewType obj)
    {
        if (viewOpened != null)
            viewOpened(obj);
    }
    void HandleViewClosed(TapjoyViewType obj)
    {
        if (viewClosed != null)
            viewClosed(obj);
    }
}
