/*
 * Shows the signed-in player's friends who have scores in a pageable list, with each friend's
 * picture loaded from a URL. Friends come from the social friends manager, their ids are sent to
 * the leaderboard backend, and the friends found in the score results become VersusFriendData
 * rows, sorted by name. Each VersusFriendItem row reads pictures from the GUI singleton's
 * textureCache and asks it to fetch missing ones with AddRequest. The singleton's Update works
 * through that request queue, copying each downloaded image into a texture from a fixed pool.
 * LoadVersusFriends must run before LoadFacebookFriendsData, because it creates the friends
 * dictionary and the backend that the loader uses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A friend row's data, ordered by playerName so that List.Sort puts the rows in alphabetical
/// order.
/// </summary>
public class VersusFriendData : IComparable
{
    public string playerName;
    public string url;
    public bool hasBeenChallenged;

    public VersusFriendData(string playerName, string url, bool hasBeenChallenged)
    {
        this.hasBeenChallenged = hasBeenChallenged;
        this.playerName = playerName;
        this.url = url;
    }

    /// <summary>
    /// obj must be a VersusFriendData, because the cast throws for any other type. Comparison uses
    /// the default string CompareTo, which is culture-sensitive.
    /// </summary>
    public int CompareTo(object obj)
    {
        VersusFriendData data = (VersusFriendData)obj;
        return playerName.CompareTo(data.playerName);
    }
}

/// <summary>
/// A pooled slider row that shows one friend's name, a bar tinted to mark the local player, and the
/// friend's picture.
/// </summary>
public class VersusFriendItem : GUI3DPooledPageSliderItem<VersusFriendData, VersusMultiplayerSelectFriendPage>
{
    public GUI3DText username = null;
    public GUI3DObject bar = null;
    public GUI3DObject friendImage = null;
    private Texture2D nopicTexture = null;

    /// <summary>
    /// Reads pictures only from the cache and never queues a download. Requests are made in
    /// OnActivePage, and Update swaps the picture in once it arrives.
    /// </summary>
    public override void Refresh()
    {
        if (username)
        {
            username.Text = Item.playerName;
        }

        // The first texture found on the image material becomes the placeholder shown while a
        // picture is missing or has no URL.
        if (nopicTexture == null)
        {
            nopicTexture = (Texture2D)friendImage.ImageMaterial.mainTexture;
        }

		// The local player's own row is drawn with a green bar and name, and every other row gets
		// a half-transparent white bar and white text.
		if(Item.playerName == GamePlayer.PlayerName)
		{
			bar.color = Color.green;
			bar.DuplicateMaterial = true;
			bar.RefreshMaterial(bar.Skin, true);
			bar.RefreshUV();
			
			username.Color = Color.green;
			username.RefreshText();
		}
		else
		{
			bar.color = new Color(1f,1f,1f, 0.5f);
			bar.DuplicateMaterial = true;
			bar.RefreshMaterial(bar.Skin, true);
			bar.RefreshUV();

			username.Color = Color.white;
			username.RefreshText();
		}

        if (friendImage)
        {
			friendImage.RefreshUV();

			if (!string.IsNullOrEmpty(Item.url)){
                if (MonoBehaviorSingletonGUI3D<VersusMultiplayerSelectFriendGUI>.Instance.textureCache.ContainsKey(Item.url))
                {
                    LoadTexture(MonoBehaviorSingletonGUI3D<VersusMultiplayerSelectFriendGUI>.Instance.textureCache[Item.url]);
                }
                else
                {
                    LoadTexture(nopicTexture);
                }
            }
            else
            {
                LoadTexture(nopicTexture);
            }
        }
    }

    /// <summary>
    /// Runs when the row's page becomes active. This is the only place a row queues a download for
    /// a picture that is not cached yet.
    /// </summary>
    protected override void OnActivePage()
    {
        if (friendImage)
        {
            friendImage.RefreshUV();

            if (!string.IsNullOrEmpty(Item.url))
            {
                if (MonoBehaviorSingletonGUI3D<VersusMultiplayerSelectFriendGUI>.Instance.textureCache.ContainsKey(Item.url))
                {
                    LoadTexture(MonoBehaviorSingletonGUI3D<VersusMultiplayerSelectFriendGUI>.Instance.textureCache[Item.url]);
                }
                else
                {
                    MonoBehaviorSingletonGUI3D<VersusMultiplayerSelectFriendGUI>.Instance.AddRequest(Item.url);
                    LoadTexture(nopicTexture);
                }
            }
        }
    }

    private void LoadTexture(Texture2D tex)
    {
        friendImage.ImageMaterial.mainTexture = tex;
        friendImage.RefreshUV();
    }

    /// <summary>
    /// Polls the cache every frame, so a picture finished by the GUI's Update appears without
    /// another Refresh.
    /// </summary>
    public void Update()
    {
        if (MonoBehaviorSingletonGUI3D<VersusMultiplayerSelectFriendGUI>.Instance.textureCache.ContainsKey(Item.url))
        {
            LoadTexture(MonoBehaviorSingletonGUI3D<VersusMultiplayerSelectFriendGUI>.Instance.textureCache[Item.url]);
        }
    }
}

/// <summary>
/// Scene singleton that owns the friend list, the leaderboard query and the throttled picture
/// download queue.
/// </summary>
public class VersusMultiplayerSelectFriendGUI : MonoBehaviorSingletonGUI3D<VersusMultiplayerSelectFriendGUI>
{
    public GUI3DPopFrontTransition processingIcon;
    public GUI3DButton retryButton;
    public VersusMultiplayerSelectFriendPageSlider pageSlider;
    public VersusMultiplayerSelectFriendPageButton nextButton;
    public VersusMultiplayerSelectFriendPageButton previousButton;
    public GUI3DText inviteText;

    private Dictionary<string, SocialUserFriend> friends;
    private BackendLeaderboardsBase bl;
    private bool loadedData;
    
    /// <summary>
    /// Keyed by the full picture URL, including the suffix added in OnScoresResult, so rows must
    /// look up that same string.
    /// </summary>
    public Dictionary<string, Texture2D> textureCache = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Pool of blank textures filled in Initialize, and downloaded images are copied into these
    /// textures. When the pool is empty, a new URL's download finishes without being cached.
    /// </summary>
    private Queue<Texture2D> textureQueue = new Queue<Texture2D>();
    private Queue<TextureRequest> requestQueue = new Queue<TextureRequest>();
    /// <summary>
    /// Downloads in flight; at most MAX_CONCURRENT_REQUESTS of them are started.
    /// </summary>
    private List<TextureRequest> pendingRequests = new List<TextureRequest>();

    public static int MAX_FRIENDS = 30;
    public static int MAX_CONCURRENT_REQUESTS = 2;
    /// <summary>
    /// Minimum seconds between starting two downloads. It is static, so the backoff added on errors
    /// carries over to later instances, and nothing in this file lowers it.
    /// </summary>
    public static float TEXTURE_REQUEST_DELAY = 0.05f;

    private float timeCounter;

    /// <summary>
    /// Page to open after loading, where -1 means none; it is set only through
    /// UpdatePlayerPageIndex.
    /// </summary>
    private int playerPageIndex = -1;
    /// <summary>
    /// Set once the load has started while signed in, so later state changes to this screen do not
    /// reload.
    /// </summary>
    private bool loggedIn;

    /// <summary>
    /// Empty URLs are dropped. Duplicate URLs are queued again, and a finished duplicate writes
    /// into the texture already cached for that URL.
    /// </summary>
    public void AddRequest(string url)
    {
        if(!string.IsNullOrEmpty(url))
            requestQueue.Enqueue(new TextureRequest(url));
    }

    public void ClearRequestQueue()
    {
        requestQueue.Clear();
    }

    public class TextureRequest
    {
        public string url;
        public WWW request;

        public TextureRequest(string url)
        {
            this.url = url;
            this.request = null;
        }
    }

    public void OnLeaderboardGUILoad(string state)
    {
        if (state == "VersusSelectFriend")
        {
            if (loggedIn == false)
            {
                LoadVersusFriends();
            }
        }
    }

    /// <summary>
    /// Each frame, finished downloads are collected first and then at most one new download is
    /// started, which paces requests by TEXTURE_REQUEST_DELAY.
    /// </summary>
    public void Update()
    {
        timeCounter += Time.deltaTime;
        List<TextureRequest> toRemove = new List<TextureRequest>();
        bool finishedANewRequest = false;

        foreach (TextureRequest tr in pendingRequests)
        {
            if (tr.request != null && string.IsNullOrEmpty(tr.request.error) && tr.request.isDone)
            {
                // Reuses the texture already cached for this URL, otherwise takes one from the
                // pool; with neither, the request is dropped without an image.
                if (textureCache.ContainsKey(tr.url) || textureQueue.Count > 0)
                {
                    Texture2D tex = textureCache.ContainsKey(tr.url) ? textureCache[tr.url] : textureQueue.Dequeue();

                    if (tex)
                    {
                        tr.request.LoadImageIntoTexture(tex);
                        textureCache[tr.url] = tex;
                    }
                }

                finishedANewRequest = true;
                toRemove.Add(tr);
            }
            else if (!string.IsNullOrEmpty(tr.request.error))
            {
                // Each failure adds 0.05 s to the delay, capped at 1.5 s, and queues the URL
                // again. For example, three failures raise 0.05 to 0.2 s.
                TEXTURE_REQUEST_DELAY = Mathf.Min(1.5f, TEXTURE_REQUEST_DELAY + 0.05f);
                toRemove.Add(tr);
                Debug.Log("ERROR LOADING IMAGE, DELAY: " + TEXTURE_REQUEST_DELAY);
                AddRequest(tr.url);
                finishedANewRequest = true;
            }
        }

        if (finishedANewRequest)
        {
            // Removal waits until after the loop, because removing from pendingRequests while
            // iterating it would invalidate the enumerator.
            foreach (TextureRequest tr in toRemove)
            {
                pendingRequests.Remove(tr);
            }

            if (processingIcon)
            {
                // The processing icon hides when the last download finishes and shows when the
                // pending count goes from 0 to 1.
                if (pendingRequests.Count == 0)
                {
                    processingIcon.StartOutroTransition();
                }
            }
        }

        // Starts a download only when the delay has passed, something is queued and fewer than 2
        // downloads are running. timeCounter is reset so the next start waits a full delay.
        if (timeCounter > TEXTURE_REQUEST_DELAY &&
            requestQueue.Count > 0 &&
            pendingRequests.Count < MAX_CONCURRENT_REQUESTS)
        {
            timeCounter = 0;

            TextureRequest tr = requestQueue.Dequeue();

            tr.request = new WWW(tr.url);
            pendingRequests.Add(tr);

            if (processingIcon)
            {
                if (pendingRequests.Count == 1)
                {
                    processingIcon.StartIntroTransition(true);
                }
            }
        }
    }

    public void OnSlide()
    {
        if (processingIcon)
        {
            processingIcon.StartOutroTransition();
        }
    }

    /// <summary>
    /// When the user is signed in, the friends-loaded handler is removed and then added again so
    /// that it is never attached twice. Then the dictionary and backend are created and a load is
    /// tried right away, in case the friends are already available.
    /// </summary>
    public void LoadVersusFriends()
    {
        retryButton.SetVisible(false);

        if (Social.localUser.authenticated)
        {
            SetProcessingText();
            MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.OnFacebookFriendsLoaded -= LoadFacebookFriendsData;
            MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.OnFacebookFriendsLoaded += LoadFacebookFriendsData;
            friends = new Dictionary<string, SocialUserFriend>();
            bl = SolnoLioLeaderboardsAndAchievementsBackEnd.GetBackendLeaderboards();
            LoadFacebookFriendsData();
            loggedIn = true;
        }
        else
        {
            loggedIn = false;
            SetInviteText();
        }
    }

    public void OnDebugScoreResult(bool finishOk, string error)
    {
    }

    /// <summary>
    /// Fills the pool with MAX_FRIENDS + 1 = 31 textures of 128x128 pixels. It also hooks
    /// SlideToPlayerPage to the end of this object's transition and hooks state changes so that the
    /// load starts.
    /// </summary>
    protected override void Initialize()
    {
        SolnoLioLeaderboardsAndAchievementsBackEnd.Init();
        
        for (int i = 0; i < MAX_FRIENDS + 1; i++)
        {
            textureQueue.Enqueue(new Texture2D(128, 128, TextureFormat.RGB24, true));
        }
        
        if (processingIcon)
        {
            processingIcon.StartIntroTransition();
        }

        GUI3DPopFrontTransition transition = gameObject.GetComponent<GUI3DPopFrontTransition>();
        if (transition)
        {
            transition.TransitionEndEvent += SlideToPlayerPage;
        }

        GUI3DManager.Instance.TransitionManager.OnChangeState += OnLeaderboardGUILoad;
        OnLeaderboardGUILoad("VersusSelectFriend");
    }

    /// <summary>
    /// Unhooks the handlers added in Initialize and LoadVersusFriends. Each source is checked
    /// first, because it may already be gone at teardown.
    /// </summary>
    protected override void Destroy()
    {
        if (MonoBehaviorSingletonCreate<SocialFriendsManager>.IsAvailable())
        {
            MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.OnFacebookFriendsLoaded -= LoadFacebookFriendsData;
        }

        GUI3DPopFrontTransition transition = gameObject.GetComponent<GUI3DPopFrontTransition>();
        if (transition)
        {
            transition.TransitionEndEvent -= SlideToPlayerPage;
        }

        if (GUI3DManager.Instance != null && GUI3DManager.Instance.TransitionManager != null)
        {
            GUI3DManager.Instance.TransitionManager.OnChangeState -= OnLeaderboardGUILoad;
        }
    }

    public void UpdatePlayerPageIndex(VersusFriendData data)
    {
        playerPageIndex = pageSlider.GetItemPageNumber(data);
    }

    public void SlideToPlayerPage(GUI3DOnTransitionEndEvent evt)
    {
        if (playerPageIndex != -1)
        {
            pageSlider.Refresh(true);
            pageSlider.CurrentPage = playerPageIndex;
        }
    }

    /// <summary>
    /// Runs until one score query succeeds, which sets loadedData. After that it only updates the
    /// message when there are no friends. It can be called directly or by the friends-loaded event.
    /// </summary>
    public void LoadFacebookFriendsData()
    {
        if (loadedData == false)
        {
            List<SocialUserFriend> listOfFriends = MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.GetFriends(false, false);

            friends.Clear();

            foreach (SocialUserFriend friend in listOfFriends)
            {
                // Keyed by friend Id, so a duplicate Id keeps only the last friend with that Id.
                friends[friend.Id] = friend;
            }
            
            if (friends != null && friends.Count > 0)
            {
                List<string> list = new List<string>();

                int counter = 0;
                foreach (SocialUserFriend friend in friends.Values)
                {
                    // Sends at most MAX_FRIENDS ids, taken in the dictionary's enumeration order,
                    // so with 40 friends only 30 are queried.
                    if (counter++ < MAX_FRIENDS)
                    {
                        list.Add(friend.Id);
                    }
                }

                bl.GetScoresFriends("score", LeaderboardTime.ALL_TIME, list.ToArray(), OnScoresResult);
            }
            else if (MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.FriendsLoaded)
            {
                SetInviteText();
            }
            else
            {
                SetProcessingText();
            }
        }
        else if (friends == null || friends.Count == 0)
        {
            if (MonoBehaviorSingletonCreate<SocialFriendsManager>.Instance.FriendsLoaded)
            {
                SetInviteText();
            }
            else
            {
                SetProcessingText();
            }
        }
    }

    /// <summary>
    /// Closes the current popup whatever the result. On success, it shows only the friends who
    /// appear in the returned scores, sorted by name; on failure, it shows the timeout text and the
    /// retry button.
    /// </summary>
    public void OnScoresResult(bool finishOk, string error)
    {
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Yes);
        
        if (finishOk)
        {
            List<GameLeaderboard> list = bl.GetScoreData();
            List<VersusFriendData> lData = new List<VersusFriendData>();
            
            foreach (GameLeaderboard leaderBoard in list)
            {
                if (friends.ContainsKey(leaderBoard.playerId))
                {
                    SocialUserFriend friend = friends[leaderBoard.playerId];
                    string url = string.Empty;

                    url = friend.Picture ?? string.Empty;

                    // The suffix is added only to non-empty URLs, so friends without a picture
                    // keep an empty URL and show the placeholder.
                    if (!string.IsNullOrEmpty(url))
                        url += "?sz=128";
                    lData.Add(new VersusFriendData(friend.Name, url, false));
                }
            }
            
            string myUrl = string.Empty;
            myUrl = ((GPSUser)Social.localUser).avatarUrl;

            myUrl += "?sz=128";
            lData.Sort();
            pageSlider.Clear();
            
            foreach (VersusFriendData data in lData)
            {
                if (pageSlider != null)
                {
                    pageSlider.AddItem(data);
                }
            }
            
            pageSlider.Refresh();
            // Passing null is allowed because the handler does not use the event; the slide
            // happens only if playerPageIndex has been set.
            SlideToPlayerPage(null);
            
            if (processingIcon)
            {
                processingIcon.StartOutroTransition();
            }
            
            loadedData = true;
            
            if (inviteText && lData.Count > 0)
            {
                inviteText.gameObject.SetActive(false);
            }
            else if (lData.Count == 0)
            {
                SetInviteText();
            }

            retryButton.SetVisible(false);
        }
        else
        {
            SetTimeOutText();
        }
    }

    public void SetTimeOutText()
    {
        inviteText.gameObject.SetActive(true);
        inviteText.Text = "Could not retrieve friends...";
        retryButton.SetVisible(true);
    }

    public void SetProcessingText()
    {
        inviteText.gameObject.SetActive(true);
        inviteText.Text = "Processing...";
        retryButton.SetVisible(false);
    }

    public void SetInviteText()
    {
        if (inviteText)
        {
            inviteText.gameObject.SetActive(true);
            inviteText.Text = "Invite your friends to join Skiing Fred!";
            retryButton.SetVisible(false);
        }
    }
}
