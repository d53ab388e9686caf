/*
 * Runs the leaderboard screen. When the transition manager reports the "Leaderboard" state and the
 * user is authenticated, it collects friends from the social manager, asks the backend for their
 * scores, ranks them together with the local player and fills the page slider. Avatar pictures
 * load separately: score items pass URLs to AddRequest, and Update starts at most
 * MAX_CONCURRENT_REQUESTS downloads, spaced by TEXTURE_REQUEST_DELAY. Finished images are copied
 * into textures from a pool built in Initialize and stored in textureCache by URL. Destroy frees
 * both the pool and the cache. The status text and retry button show the processing, timeout and
 * no-friends states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

public class LeaderboardGUI : MonoBehaviorSingletonGUI3D<LeaderboardGUI>
{
	/// <summary>
	/// Limits how many friend ids go to the backend. Initialize also sizes the texture pool at one
	/// more than this value, 31 with the default, which leaves room for the local player's entry.
	/// </summary>
	public static int MAX_FRIENDS = 30;
	/// <summary>
	/// Update starts at most one new download per frame, and only while fewer than this many are
	/// pending.
	/// </summary>
	public static int MAX_CONCURRENT_REQUESTS = 2;
	/// <summary>
	/// Static, so every instance shares the value as it grows after failures.
	/// </summary>
	public static float TEXTURE_REQUEST_DELAY = 0.05f; // Balanceia o número de requisições de imagens, aumenta se der erro no carregamento, isso garante que as imagens vão carregar o mais rápido possível.
	
	/// <summary>
	/// The url is also the cache key. request stays null while the entry waits in requestQueue and
	/// is set when Update starts the download.
	/// </summary>
	public class TextureRequest
	{
		public string url;
		public WWW request;
		
		public TextureRequest(string url) {
			this.url = url;
			this.request = null;
		}
	}
	
	// Guarda as imagens já carregadas, por URL.
	public Dictionary<string, Texture2D> textureCache = new Dictionary<string, Texture2D>();
	
	// Guarda os buffers prontos para uso.
	private Queue<Texture2D> textureQueue = new Queue<Texture2D>();
	
	// Guarda requisições que terão os buffers carregados posteriormente.
	private Queue<TextureRequest> requestQueue = new Queue<TextureRequest>();
	
	// Guarda requisições pendentes em processamento.
	private List<TextureRequest> pendingRequests = new List<TextureRequest>();
	
	public LeaderboardResetText resetText;
	public GUI3DPopFrontTransition processingIcon;
	
	public GUI3DButton retryButton;
	
	public LeaderboardPageSlider pageSlider;
	public LeaderboardPageButton nextButton;
	public LeaderboardPageButton previousButton;
	public GUI3DText inviteText;
	
	/// <summary>
	/// Keyed by friend id. It is recreated on each LoadLeaderboard, which must run before
	/// LoadFacebookFriendsData.
	/// </summary>
	private Dictionary<string, SocialUserFriend> friends = null;
	/// <summary>
	/// Obtained in LoadLeaderboard; used both to send the friends query and to read its results in
	/// OnScoresResult.
	/// </summary>
	private BackendLeaderboardsBase bl = null;
	/// <summary>
	/// Set after the first successful score result. From then on, friends-loaded events only update
	/// the status text and send no new query.
	/// </summary>
	private bool loadedData = false;
	
	/// <summary>
	/// Seconds since the last download was started; reset to 0 each time one starts.
	/// </summary>
	private float timeCounter = 0;
	/// <summary>
	/// While true, re-entering the leaderboard state does not reload it.
	/// </summary>
	private bool loggedIn = false;
	
	/// <summary>
	/// Null or empty URLs are ignored. Duplicate URLs are not filtered, so the same URL can be
	/// queued more than once.
	/// </summary>
	public void AddRequest(string url)
	{
		if (!string.IsNullOrEmpty(url)) {
			requestQueue.Enqueue (new TextureRequest (url));
		}
	}
	
	/// <summary>
	/// Drops only URLs that have not started yet; downloads already in pendingRequests keep
	/// running.
	/// </summary>
	public void ClearRequestQueue()
	{
		requestQueue.Clear ();
	}
	
	/// <summary>
	/// Subscribed to the transition manager in Initialize and removed in Destroy.
	/// </summary>
	public void OnLeaderboardGUILoad(string state)
	{
		if (state == "Leaderboard") {
			Debug.Log ("Entering leaderboard");
			if (!loggedIn) {
				LoadLeaderboard ();
			}
		}
	}
	
	/// <summary>
	/// Runs in three steps each frame: scan pending downloads, remove the finished or failed ones,
	/// then start at most one new download.
	/// </summary>
	public void Update()
	{
		timeCounter += Time.deltaTime;
		
		// Finished requests are collected here because pendingRequests cannot be changed while the
		// foreach walks it.
		List<TextureRequest> removeList = new List<TextureRequest> ();
		bool reset = false;
		
		foreach (TextureRequest req in pendingRequests) {
			
			// Checa se a requisição terminou...
			if (req.request != null && string.IsNullOrEmpty(req.request.error) && req.request.isDone) { // Terminou
				
				// Garante que a fila de buffers por imagem tem o mínimo obrigatório para ser carregada...
				if (textureQueue.Count > 0) {
					// When the pool is empty, the finished download is still removed but its image
					// is not cached, so items with that URL keep the placeholder.
					Texture2D tempTex = textureQueue.Dequeue ();
					if (tempTex) {
						req.request.LoadImageIntoTexture (tempTex);
						// LeaderboardScoreItem.Update polls this dictionary and swaps in the
						// picture once the URL appears.
						textureCache [req.url] = tempTex;
					}
				}
				
				reset = true;	
				removeList.Add (req);
			} else if (!string.IsNullOrEmpty (req.request.error)) {
				
				// Se uma requisição falhou então aumenta o tempo entre as requisições no máximo de 1.5 seg e reinsere na fila.
				TEXTURE_REQUEST_DELAY = Mathf.Min (1.5f, TEXTURE_REQUEST_DELAY + 0.05f);
				removeList.Add (req);
				Debug.Log ("ERROR LOADING IMAGE, DELAY: " + TEXTURE_REQUEST_DELAY);
				// A failed URL goes to the back of requestQueue, so it is retried after the URLs
				// already waiting there.
				AddRequest (req.url);
				reset = true;
			}
		}
		
		// Remove todas as requisições finalizadas...
		if (reset) {
			foreach (TextureRequest req in removeList) {
				// The WWW is disposed before the request leaves the pending list.
				req.request.Dispose ();
				pendingRequests.Remove(req);
			}
			
			// The icon leaves only once no download is pending.
			if (processingIcon && pendingRequests.Count == 0) {
				processingIcon.StartOutroTransition ();	
			}
		}
		
		// Se o tempo entre requisições já passou e ainda se pode adicionar mais requisições, então faz requisições de imagens...
		if (timeCounter > TEXTURE_REQUEST_DELAY && requestQueue.Count > 0 && pendingRequests.Count < MAX_CONCURRENT_REQUESTS) {
			// Example: with a 0.05 s delay and frames of 0.016 s, the counter first exceeds the
			// delay on the fourth frame (0.064 s). A download then starts if a slot is free.
			timeCounter = 0;
			TextureRequest req = requestQueue.Dequeue();
			req.request = new WWW(req.url);
			pendingRequests.Add(req);
			// The intro plays only when the pending count goes from 0 to 1, so a second concurrent
			// download does not restart it.
			if (processingIcon && pendingRequests.Count == 1) {
				processingIcon.StartIntroTransition(true);	
			}
		}
		
	}
	
	/// <summary>
	/// Called by LeaderboardPageSlider.OnRefresh after each slider refresh.
	/// </summary>
	public void OnSlide()
	{
		if (processingIcon) {
			processingIcon.StartOutroTransition ();
		}
	}
	
	/// <summary>
	/// Callback for LeaderboardManager.GetTimeLeftToReset. A failed result leaves the reset text
	/// unchanged.
	/// </summary>
	private void OnTimeLeftToReset (bool res, TimeSpan ts)
	{
		if (res && resetText != null) { 
			resetText.UpdateText (ts);	
		}
	}
	
	/// <summary>
	/// Entered from the state change and from the retry button. Without an authenticated user it
	/// only shows the invite text.
	/// </summary>
	public void LoadLeaderboard ()
	{
		retryButton.SetVisible (false);
		
		if (Social.localUser.authenticated == true) {
			SetProcessingText ();
			// Removing the handler before adding it keeps a single subscription when this method
			// runs more than once.
			SocialFriendsManager.Instance.OnFacebookFriendsLoaded -= this.LoadFacebookFriendsData;
			SocialFriendsManager.Instance.OnFacebookFriendsLoaded += this.LoadFacebookFriendsData;
			friends = new Dictionary<string, SocialUserFriend> ();
			bl = SolnoLioLeaderboardsAndAchievementsBackEnd.GetBackendLeaderboards ();
			// Tries at once with the friends already loaded. The event calls the same method again
			// when the friend list arrives.
			LoadFacebookFriendsData ();
			LeaderboardManager.Instance.GetTimeLeftToReset (new GarvaRoGetTimeLeftToResetRes (OnTimeLeftToReset));
			loggedIn = true;
		} else {
			loggedIn = false;
			SetInviteText ();
		}
	}
	
	public void OnDebugScoreResult (bool finishOk, string error)
	{
		
	}
	
	protected override void Initialize ()
	{		
		SolnoLioLeaderboardsAndAchievementsBackEnd.Init ();
	
		// Cria o buffer de imagens para requisitar e manter em cache, cada imagem usa um buffer desse.
		for( int i = 0; i < MAX_FRIENDS + 1; i++) {
			// Each pooled buffer is a 128x128 RGB24 texture with mipmaps, and each cached picture
			// uses one of them.
			textureQueue.Enqueue (new Texture2D (128, 128, TextureFormat.RGB24, true));	
		}
		
		if (processingIcon) {
			processingIcon.StartIntroTransition ();		
		}
		
		// Redireciona o código para pegar os dados do leaderboard só quando a tela de leaderboard carregar.
		GUI3DPopFrontTransition transition =  gameObject.GetComponent<GUI3DPopFrontTransition>();
		// The slider jumps to the player's page when this object's own pop-front transition ends.
		if (transition) {
			transition.TransitionEndEvent += SlideToPlayerPage;	
		}
		
		MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.OnChangeState += this.OnLeaderboardGUILoad;
	}
	
	/// <summary>
	/// Undoes each subscription made in LoadLeaderboard and Initialize. Each singleton is checked
	/// with IsAvailable before it is touched. Both unused pool buffers and cached pictures are
	/// destroyed.
	/// </summary>
	protected override void Destroy ()
	{
		if (MonoBehaviorSingletonCreate<SocialFriendsManager>.IsAvailable ()) {
			SocialFriendsManager.Instance.OnFacebookFriendsLoaded -= this.LoadFacebookFriendsData;
		}
		
		GUI3DPopFrontTransition transition = gameObject.GetComponent<GUI3DPopFrontTransition>();
		if (transition) {
			transition.TransitionEndEvent -= SlideToPlayerPage;
		}
		
		if (MonoBehaviorSingleton<GUI3DManager>.IsAvailable ()) {
			MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.OnChangeState -= this.OnLeaderboardGUILoad;
		}
		
		foreach (Texture2D tex in textureQueue) {
			UnityEngine.Object.Destroy (tex);
		}
		textureQueue.Clear ();
		foreach (Texture2D tex in textureCache.Values) {
			UnityEngine.Object.Destroy (tex);
		}
		textureCache.Clear ();
	}
	
	/// <summary>
	/// Records which slider page holds the given entry, for SlideToPlayerPage.
	/// </summary>
	public void UpdatePlayerPageIndex (LeaderboardScoreData data)
	{
		playerPageIndex = pageSlider.GetItemPageNumber (data);	
	}
	
	
	/// <summary>
	/// -1 means no page is known yet, and SlideToPlayerPage then does nothing.
	/// </summary>
	private int playerPageIndex = -1;
	/// <summary>
	/// The event argument is unused, which lets OnScoresResult call this with null.
	/// </summary>
	public void SlideToPlayerPage (GUI3DOnTransitionEndEvent evt)
	{
		if (playerPageIndex != -1) {
			pageSlider.Refresh (true);
			pageSlider.CurrentPage = playerPageIndex;
		}
	}
	
	/// <summary>
	/// Rebuilds the friends map and, if it is not empty, sends one score query for up to
	/// MAX_FRIENDS ids. With no friends, it shows the invite text if the friend list has finished
	/// loading, and the processing text otherwise.
	/// </summary>
	public void LoadFacebookFriendsData ()
	{
		if (!loadedData) {
			
			List <SocialUserFriend> friendsList = SocialFriendsManager.Instance.GetFriends (false, false);
			friends.Clear ();
			foreach (SocialUserFriend f in friendsList) {
				// Friends with the same Id collapse into one entry; the last one wins.
				friends [f.Id] = f;
			}
			
			if (friends != null && friends.Count > 0) {
				List<string> ids = new List<string> ();
				int count = 0;
				foreach (SocialUserFriend f in friends.Values) {
					// The counter still advances past the cap. With 45 friends, only the first 30
					// in dictionary order are sent.
					if (count++ < MAX_FRIENDS) {
						ids.Add (f.Id);
					}
				}
				bl.GetScoresFriends ("score", LeaderboardTime.ALL_TIME, ids.ToArray (), new SolnoLioCommandResult (OnScoresResult));
			} else if (SocialFriendsManager.Instance.FriendsLoaded) {
				SetInviteText ();	
			} else {
				SetProcessingText ();	
			}
		} else if (friends == null || friends.Count == 0) {
			// Once scores have loaded, only the status text changes here, and only while there are
			// no friends.
			if (SocialFriendsManager.Instance.FriendsLoaded) {
				SetInviteText ();
			} else {
				SetProcessingText ();		
			}
		}
	}
	
	/// <summary>
	/// Closes the current popup with Yes whether or not the query succeeded. On success it lists
	/// only backend entries whose id is a known friend, plus the local player. It drops zero
	/// scores, sorts by score and renumbers ranks from 1. On failure it shows the timeout text and
	/// retry button.
	/// </summary>
	public void OnScoresResult (bool finishOk, string error)
	{
		GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Yes);
		
		Debug.Log ("Scores result: " + finishOk + " - " + error);
		
		if (finishOk) {
			List<GameLeaderboard> list = bl.GetScoreData ();
			List<LeaderboardScoreData> friendList = new List<LeaderboardScoreData> ();
			
			// If the backend result has no entry for the local player, that entry gets rank 1000
			// and score 0, and the zero-score filter below removes it.
			int myRank = 999; // Mais de 30 jogadores?
			int myScore = 0;
			
			foreach (GameLeaderboard data in list) {
				if (friends.ContainsKey (data.playerId)) {
					SocialUserFriend friend = friends [data.playerId];
					
					string texPath = String.Empty;
					texPath = friend.Picture;
					// The ?sz=128 suffix becomes part of the URL, so items request and look up the
					// suffixed URL in textureCache.
					texPath += "?sz=128";
					
					friendList.Add (new LeaderboardScoreData (data.rank + 1, data.score, friend.Name, texPath, data.playerLevel));
				} else if (data.playerId == GamePlayer.PlayerId) {
					myRank = data.rank;
					myScore = data.score;
				}
			}
			
			string texPath2 = String.Empty;
			// The cast requires Social.localUser to be a GPSUser; otherwise it throws.
			texPath2 = ((GPSUser)Social.localUser).avatarUrl;
			texPath2 += "?sz=128";
	
			// The local player's level comes from PlayerAccount, not from the backend row.
			LeaderboardScoreData player = new LeaderboardScoreData (myRank + 1, myScore, GamePlayer.PlayerName, texPath2, PlayerAccount.GameData.Level);
			friendList.Add (player);
			
			// Remove jogadores com 0 de pontuação.
			List<LeaderboardScoreData> removeList = new List<LeaderboardScoreData>();
			// Removal takes two passes because friendList cannot change inside its own foreach.
			foreach (LeaderboardScoreData f in friendList) {
				if (f.score == 0) {
					removeList.Add (f);	
				}
			}
			
			foreach (LeaderboardScoreData f in removeList) {
				friendList.Remove (f);	
			}
			
			// LeaderboardScoreData.CompareTo puts higher scores first. List.Sort is not stable, so
			// equal scores may come out in any order.
			friendList.Sort ();
			
			pageSlider.Clear ();
			// Backend ranks are overwritten: scores 500, 300, 300 become ranks 1, 2, 3.
			int rank = 1;
			
			foreach (LeaderboardScoreData d in friendList) {
				d.rank = rank++;
				if (pageSlider != null) {
					pageSlider.AddItem (d);
				}
			}
			
			pageSlider.Refresh ();
			SlideToPlayerPage (null);
			
			if (processingIcon) {
				processingIcon.StartOutroTransition ();
			}
			
			loadedData = true;
			
			// The status text is hidden when entries exist; an empty list shows the invite text
			// instead.
			if (inviteText && friendList.Count > 0) {
				inviteText.gameObject.SetActive (false);	
			} else if (friendList.Count == 0) {
				SetInviteText ();
			}
			
			retryButton.SetVisible (false);
		} else {
			SetTimeOutText ();
		}
	}
	
	/// <summary>
	/// This is the only state that shows the retry button.
	/// </summary>
	public void SetTimeOutText ()
	{
		inviteText.gameObject.SetActive (true);
		inviteText.Text = "Could not retrieve leaderboards...";
		retryButton.SetVisible (true);
	}
	
	public void SetProcessingText ()
	{
		inviteText.gameObject.SetActive (true);
		inviteText.Text = "Processing...";
		retryButton.SetVisible (false);
	}
	
	/// <summary>
	/// Does nothing when inviteText is not assigned, unlike the two methods above.
	/// </summary>
	public void SetInviteText ()
	{
		if (inviteText) {
			inviteText.gameObject.SetActive (true);
			inviteText.Text = "Invite your friends to join Skiing Fred!"; 
			retryButton.SetVisible (false);
		}
	}
}
