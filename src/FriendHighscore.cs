/*
 * Shows the next score the player has to beat: the closest higher score among leaderboard friends,
 * with that friend's picture, or the player's own highscore. For an authenticated user, the loaded
 * friend list triggers a leaderboard query for up to MAX_FRIENDS friends, OnScoresResult caches
 * the matching scores, and RefreshClosestHighscore picks the target and starts a picture download.
 * Update loads the finished download into a shared texture before the intro plays. When the
 * running score passes the target, the panel plays its outro and, for a logged-in user, picks the
 * next target.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendHighscore : MonoBehaviour
{
    /// <summary>
    /// This cap is public and static, so it is shared by every instance.
    /// </summary>
    public static int MAX_FRIENDS = 30;
    public static float SINGLEPLAYER_HIGHSCORE_TIMEOUT = 10f;

    public GUI3DTransition highscoreHintTransition;

    public GUI3DObject imageFriend;
    public GUI3DObject imageOffline;

    public GUI3DTransition transition;
    public GUI3DText text;

    public Material fbFriendMaterial;

    /// <summary>
    /// Holds int.MaxValue while no candidate is found; Update hides the panel for that value and
    /// for zero.
    /// </summary>
    int closestHighscore;
    WWW www;
    BackendLeaderboardsBase bl;
    Texture2D fbFriendTexture = null;
    Dictionary<string, SocialUserFriend> friends;
    List<FriendHighscoreData> cachedData;
    float timeCounter;
    bool loggedIn;
    bool highscoreReached;
    bool friendImageLoaded;
    bool ownHighscore;
    bool initialized;
    bool firstRun;

    /// <summary>
    /// The initialized flag makes this run once, and only when the mode shows the friend highscore;
    /// Start and OnEnable both call it, and whichever comes first does the work.
    /// </summary>
    public void Initialize()
    {
        // Rendering is not enabled
        if (!GameModeManager.ShowFriendHighscore()) { return; }

        if (!initialized)
        {
            initialized = true;
            cachedData = new List<FriendHighscoreData>();

            int currentScore = CharHelper.GetAvatar().score.Score;
            int highscore = CharHelper.GetAvatar().score.Highscore;

            // firstRun suppresses the first intro when the current score already meets the
            // highscore, as when both are 0 before any game.
            if (currentScore >= highscore) {
                firstRun = true;
            }

            bool isUserLoggedIn = false;
            isUserLoggedIn = Social.localUser.authenticated;

            if (isUserLoggedIn)
            {
                loggedIn = true;
                imageOffline.SetVisible(false);
                imageFriend.SetVisible(true);

                Debug.Log("Friend highscore GUI started, fb user logged in");

                MonoBehaviorSingleton<GameLogic>.Instance.OnResetEvent += Reset;
                MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.OnFacebookFriendsLoaded += LoadFriendHighscoreData;
                // Every downloaded picture is written into this one 128x128 texture shown by the
                // friend material; the "?sz=128" suffix added to picture URLs asks for that size.
                fbFriendTexture = new Texture2D(128, 128, TextureFormat.RGB24, false);
                fbFriendMaterial.mainTexture = fbFriendTexture;
                LoadFriendHighscoreData();
            } else {
                imageOffline.SetVisible(true);
                imageFriend.SetVisible(false);
                // With no cached friend data, this refresh always ends with the own highscore as
                // the target.
                RefreshClosestHighscore();
                ownHighscore = true;
            }
        }
    }

    public void OnDestroy()
    {
        if (MonoBehaviorSingletonCreate<SocialFriendsManager>.IsAvailable()) {
            MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.OnFacebookFriendsLoaded -= LoadFriendHighscoreData;
        }

        if (MonoBehaviorSingleton<GameLogic>.IsAvailable()) {
            MonoBehaviorSingleton<GameLogic>.Instance.OnResetEvent -= Reset;
        }
    }

    public void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Runs on game reset: it drops any pending download, clears the flags and recomputes the
    /// target against the new score.
    /// </summary>
    public void Reset()
    {
        if (initialized)
        {
            www = null;
            highscoreReached = false;
            firstRun = false;
            RefreshClosestHighscore();
        }
    }

    /// <summary>
    /// For a logged-in user the intro waits until a picture has loaded; offline users need none.
    /// With reset true, the transition restarts from the beginning.
    /// </summary>
    protected void StartIntroIfImageLoadedOrNotLogged(bool reset)
    {
        if (transition && !firstRun) {
            if (!loggedIn || (loggedIn && friendImageLoaded)) {
                if (reset) {
                    transition.Reset();
                }

                transition.StartIntroTransition(reset);
            }
        }
    }

    public void OnEnable()
    {
        if (!initialized)
        {
            Initialize();
        }

        if (initialized)
        {
            RefreshClosestHighscore();
            StartIntroIfImageLoadedOrNotLogged(true);
            firstRun = false;
        }
    }

    /// <summary>
    /// Picks the lowest cached friend score strictly above the current score. With current 500,
    /// highscore 900 and friends at 700 and 1200, the friend at 700 is chosen. With friends at 950
    /// and 1200, the 950 lies beyond 900 while 500 is below 900, so the own highscore 900 wins
    /// instead.
    /// </summary>
    public void RefreshClosestHighscore()
    {
        int currentScore = CharHelper.GetAvatar().score.Score;
        int highscore = CharHelper.GetAvatar().score.Highscore;

        string url = string.Empty;
        closestHighscore = int.MaxValue;

        highscoreReached = false;

        foreach (FriendHighscoreData info in cachedData)
        {
            if (info.score > currentScore && info.score < closestHighscore)
            {
                string tmpUrl = string.Empty;

                tmpUrl = info.data.Picture;
                tmpUrl += "?sz=128";
                url = tmpUrl;
                closestHighscore = info.score;
            }
        }

        if (closestHighscore > highscore && currentScore < highscore)
        {
            ownHighscore = true;
            closestHighscore = highscore;
            SetPlayerImage();
        }
        else if (url != string.Empty && url != null)
        {
            ownHighscore = false;
            www = new WWW(url);
        }
        else
        {
            // Reached only with no friend URL; the highscore becomes the target and is marked as
            // reached, so Update does not play the outro for it.
            closestHighscore = highscore;

            if (string.IsNullOrEmpty(url))
            {
                highscoreReached = true;
            }
        }

        // Each new target needs a fresh picture before the intro can replay.
        friendImageLoaded = false;

        // The offline own-highscore panel gets a SINGLEPLAYER_HIGHSCORE_TIMEOUT timer on its
        // transition.
        if (ownHighscore && !loggedIn) {
            transition.TimerToEnd = SINGLEPLAYER_HIGHSCORE_TIMEOUT;
        }

        if (text)
        {
            text.Number = closestHighscore;
        }
    }

    protected void SetPlayerImage()
    {
        if (loggedIn)
        {
            string url = string.Empty;

            // The cast requires Social.localUser to be a GPSUser; the avatar picture then flows
            // through the same download path as friend pictures.
            url = ((GPSUser)Social.localUser).avatarUrl + "?sz=128";

            if (url != string.Empty && url != null)
            {
                www = new WWW(url);

                if (text)
                {
                    text.Number = CharHelper.GetAvatar().score.Highscore;
                }
            }
        }
    }

    /// <summary>
    /// Keeps only leaderboard rows whose player id is in the friend dictionary. On failure the
    /// cache stays as it was, but the target is still recomputed.
    /// </summary>
    public void OnScoresResult(bool finishOk, string error)
    {
        if (finishOk)
        {
            BackendLeaderboardsBase bl = SolnoLioLeaderboardsAndAchievementsBackEnd.GetBackendLeaderboards();
            List<GameLeaderboard> data = bl.GetScoreData();

            cachedData.Clear();

            foreach (GameLeaderboard info in data)
            {
                if (friends.ContainsKey(info.playerId))
                {
                    SocialUserFriend user = friends[info.playerId];
                    cachedData.Add(new FriendHighscoreData(user, info.score));
                }
            }
        }

        RefreshClosestHighscore();
    }

    public void LoadFriendHighscoreData()
    {
        if (loggedIn)
        {
            List<SocialUserFriend> list = MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.GetFriends(false, false);
            friends = new Dictionary<string, SocialUserFriend>();

            foreach (SocialUserFriend user in list)
            {
                // Keyed by Id, so a friend listed twice keeps the later entry.
                friends[user.Id] = user;
            }

            bl = SolnoLioLeaderboardsAndAchievementsBackEnd.GetBackendLeaderboards();

            if (friends != null && friends.Count > 0)
            {
                List<string> friendIds = new List<string>();
                int count = 0;
                foreach (SocialUserFriend user in friends.Values)
                {
                    // The comparison is made before count increments, so only the first
                    // MAX_FRIENDS friends in dictionary order are queried.
                    if (count++ < MAX_FRIENDS)
                    {
                        friendIds.Add(user.Id);
                    }
                }

                bl.GetScoresFriends("score", LeaderboardTime.ALL_TIME, friendIds.ToArray(), OnScoresResult);
            }
            else
            {
                RefreshClosestHighscore();
            }
        }
    }

    public void Update()
    {
        timeCounter += Time.deltaTime;

        // Refresh friends at the configured leaderboard query interval
        if (StartupInfoManager.IsStartupInfoAvailable() && StartupInfoManager.StartupInfo != null &&
            timeCounter > StartupInfoManager.StartupInfo.lbQueryIntervalInMinutes * 60 && loggedIn)
        {
            timeCounter = 0;
            MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.RequestFriends();
        }

        // A finished download fills the texture, refreshes the image UVs and plays the intro; a
        // download that reports an error is dropped below.
        if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
        {
            if (fbFriendTexture) {
                www.LoadImageIntoTexture(fbFriendTexture);
            }

            if (imageFriend) {
                imageFriend.RefreshUV();
            }
            friendImageLoaded = true;

            StartIntroIfImageLoadedOrNotLogged(true);
            www = null;
        }

        if (www != null && !string.IsNullOrEmpty(www.error))
        {
            www = null;
        }

        int currentScore = CharHelper.GetAvatar().score.Score;

        // The zero check keeps a missing target from counting as passed. The outro handler picks a
        // new target once the panel has left.
        if (currentScore > closestHighscore && closestHighscore != 0 && !highscoreReached)
        {
            if (highscoreHintTransition && ownHighscore) {
                highscoreHintTransition.StartIntroTransition(true);
            }
            highscoreReached = true;

            if (transition) {
                transition.TransitionEndEvent += OnTransitionOutro;
                transition.StartOutroTransition();
            }
        }

        // Zero or int.MaxValue in either the target or the shown number means there is no real
        // target, so a panel that is not hidden is reset.
        if (closestHighscore == 0 || text.Number == 0 ||
            closestHighscore == int.MaxValue || text.Number == int.MaxValue) {
            if (transition.CurrentState != GUI3DTransition.States.Hide) {
                transition.Reset();
            }
        }
    }

    public void OnTransitionOutro(GUI3DOnTransitionEndEvent evt)
    {
        // Unsubscribes first, so each subscription made in Update triggers the handler once.
        transition.TransitionEndEvent -= OnTransitionOutro;

        if (loggedIn) {
            RefreshClosestHighscore();
        }
    }

    /// <summary>
    /// Pairs a friend record with that friend's leaderboard score.
    /// </summary>
    private class FriendHighscoreData
    {
        public SocialUserFriend data;
        public int score;

        public FriendHighscoreData(SocialUserFriend data, int score)
        {
            this.score = score;
            this.data = data;
        }
    }
}
