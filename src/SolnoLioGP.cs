/*
 * Keeps the Google Plus login state in a singleton that outlives scene loads, remembers whether
 * the player last signed in, and repeats that login at start-up. Public calls check the network
 * and the backend, store the caller's success callback, and give the backend this class's private
 * handlers. Those handlers update prefs and player state first, then forward the result to the
 * stored callback. A successful login or profile fetch starts a leaderboard lookup, and its result
 * overwrites the saved high score and raises scoreSyncSucceededEvent.
 */
using UnityEngine;

public class SolnoLioProductInfo
{
	public string	Id;
	public string	Price;
	public string	Title;
	public string	Description;
	public string	CurrencySymbol;
}
public class SolnoLioGP : MonoBehaviorSingleton<SolnoLioGP> 
{
	private SocialUserData					userData;
	private string							gpId;
	private ISolnoLioGooglePlus				solnolioGP;
	/// <summary>
	/// Caller callbacks live in fields because the backend gets this class's own handlers, which
	/// forward to them after updating state; a newer call replaces the stored callback.
	/// </summary>
	private SolnoLioGooglePlus.OnRetrieveUserInfoSuccess	onRetrieveUserInfo		= null;
	private SolnoLioGooglePlus.OnLoginSuccess				onLoginSuccess	= null;
	private SolnoLioGooglePlus.OnLoginError				onLoginError	= null;
	private SolnoLioGooglePlus.OnLogoutSuccess			onLogoutSuccess	= null;
	/// <summary>
	/// Mirrors the LoginGP pref: set on login success, cleared on login error, and read only in
	/// Initialize.
	/// </summary>
	private bool	tryToLogin	= false;
	
	
	public static event System.Action scoreSyncSucceededEvent;
	public static event System.Action loginSucceded;
	
	public SocialUserData UserData { get { return userData; } }
	public string GooglePlusId	{ get { return gpId; } }

	protected override void Initialize() 
	{
		DontDestroyOnLoad(this);
		
		// A profile saved by an earlier OnRetrieveUserInfoSuccess is restored here, so UserData is
		// available before any login.
		if(PlayerPrefs.GetInt("SocialUserDataAvailable", 0) == 1)
		{
			Debug.Log("SolnoLioGP.Load Facebook UserData");
			userData = new SocialUserData();
			userData.Load();				
		}
		else
		{
			Debug.Log("SolnoLioGP. Cannot find SocialUserDataAvailable");
			userData = null;
		}
		
		solnolioGP = new SolnoLioGooglePlusAndroid();
		if(solnolioGP != null)
		{
			// Automatic login happens only when the last login succeeded (LoginGP non-zero) and
			// the device has a network.
			tryToLogin = PlayerPrefsWrapper.GetInt("LoginGP", 0) != 0;
			
			if(tryToLogin && Application.internetReachability != NetworkReachability.NotReachable)
			{
				if(!IsLoggedIn())
				{
					// Passing the private OnLoginSuccess means a start-up login also runs the
					// score sync, the LoginGP update and the loginSucceded event.
					solnolioGP.Login(OnLoginSuccess, null);
				}
				else if(PlayerPrefs.GetInt("SocialUserDataAvailable", 0) == 1)
				{
					SynchronizeFacebookScore();
				}
			}
			
			gpId = GamePlayer.FacebookPlayerId;
		}
	}
	
	public void Login(SolnoLioGooglePlus.OnLoginSuccess onSuccess, SolnoLioGooglePlus.OnLoginError onError)
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(solnolioGP != null)
			{
				onLoginSuccess	= onSuccess;
				onLoginError	= onError;
				solnolioGP.Login(OnLoginSuccess, OnLoginError);
			}
			else if(onError != null)
			{
				onError("API not available...");
			}
		}
		else if(onError != null)
		{
			onError("No internet connection...");
		}
	}
	
	public void Logout(SolnoLioGooglePlus.OnLogoutSuccess onSuccess, SolnoLioGooglePlus.OnLogoutError onError)
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(solnolioGP != null)
			{
				onLogoutSuccess = onSuccess;	
				solnolioGP.Logout(OnLogoutSuccess, onError);
			}
			else if(onError != null)
			{
				onError("API not available...");
			}
		}
		else if(onError != null)
		{
			onError("No internet connection...");
		}
	}
	
	public bool IsLoggedIn()
	{
		if((solnolioGP != null) && (Application.internetReachability != NetworkReachability.NotReachable)) return solnolioGP.IsLoggedIn();
		else return false;
	}
	
	public void RetrieveUserInfo(SolnoLioGooglePlus.OnRetrieveUserInfoSuccess onSuccess, SolnoLioGooglePlus.OnRetrieveUserInfoError onError)
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(solnolioGP != null)
			{
				onRetrieveUserInfo = onSuccess;	
				solnolioGP.RetrieveUserInfo(OnRetrieveUserInfoSuccess, onError);
			}
			else if(onError != null)
			{
				onError("API not available...");
			}		
		}
		else if(onError != null)
		{
			onError("No internet connection...");
		}
	}
	
	public void RetrieveFriendsInfo(SolnoLioGooglePlus.OnRetrieveFriendsInfoSuccess onSuccess, SolnoLioGooglePlus.OnRetrieveFriendsInfoError onError)
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(solnolioGP != null)
			{
				solnolioGP.RetrieveFriendsInfo(onSuccess, onError);
			}
			else if(onError != null)
			{
				onError("API not available...");
			}		
		}
		else if(onError != null)
		{
			onError("No internet connection...");
		}
	}
	
	private void OnLoginSuccess()
	{	
		// The score lookup reads GamePlayer.FacebookPlayerId, so it runs only once a profile has
		// been saved.
		if(PlayerPrefs.GetInt("SocialUserDataAvailable", 0) == 1)
		{
			SynchronizeFacebookScore();
		}
			
		if(onLoginSuccess != null) onLoginSuccess();
		
		tryToLogin = true;
		PlayerPrefsWrapper.SetInt("LoginGP", 1);
		
		if(loginSucceded != null) loginSucceded();
	}
	
	private void OnLoginError(string error)
	{
		// Clearing LoginGP stops automatic login at the next launch until a manual Login succeeds.
		PlayerPrefsWrapper.SetInt("LoginGP", 0);
		tryToLogin = false;
		if(onLoginError != null) onLoginError(error);	
	}
	
	private void OnLogoutSuccess()
	{
		PlayerPrefsWrapper.SetInt("LoginGP", 0);
		if(onLogoutSuccess != null) onLogoutSuccess();
	}
		
	private void OnRetrieveUserInfoSuccess(SocialUserData data)
	{
		gpId = data.Id;
		// Gender becomes a bool through a case-insensitive match with "male"; any other text, such
		// as "female" or an empty string, gives false.
		SolnoLioPlayerInfoManager.Instance.AddPlayerInfo(data.Id,
													  SystemInfo.deviceUniqueIdentifier,
													  data.Name,
													  data.Username,
													  (data.Gender.ToLower() == "male"),
													  data.Birthday,
													  data.Email,
													  data.Location,
													  data.LocationId);
		GamePlayer.PlayerId = gpId;
		// Username is preferred as the display name; an empty or null Username falls back to the
		// full Name.
		if((data.Username != string.Empty) && (data.Username != null))
		{
			GamePlayer.PlayerName = data.Username;
		}
		else
		{
			GamePlayer.PlayerName = data.Name;
		}
		
		GamePlayer.FacebookPlayerId = gpId;
		SynchronizeFacebookScore();
		
		userData = data;	
		
		// Save plus the SocialUserDataAvailable flag let Initialize reload this profile on the
		// next launch.
		userData.Save();
		PlayerPrefs.SetInt("SocialUserDataAvailable", 1);
		
		if(onRetrieveUserInfo != null) onRetrieveUserInfo(userData);
		
		PlaynomicsManager.SendUserInfo(userData);
	}
	
	private void SynchronizeFacebookScore() {
		LeaderboardManager.Instance.GetScoreById(GamePlayer.FacebookPlayerId, "score", new GarvaRoGetScoreByIdRes( OnPlayerScoreLoaded ));
	}

	private void OnPlayerScoreLoaded( bool finishOk, int score )
	{
		// A failed lookup leaves the local high score unchanged and raises no event; on success
		// the remote score replaces it even when it is lower.
		if (finishOk)
		{
			GameDataBase<GameData>.Instance.Highscore = score;
			if( scoreSyncSucceededEvent != null) scoreSyncSucceededEvent();
		}
	}
}
