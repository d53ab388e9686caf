/*
 * Tracks a Play Games sign-in through plugin events and stores the outcome in the LoggedInGPGS
 * pref. Init must run first, because it attaches the event handlers that Login relies on to
 * deliver its result.
 */
using UnityEngine;

public class SolnoLioPlayeGameServices : MonoBehaviorSingleton<SolnoLioPlayeGameServices> 
{
	public delegate void OnSuccess(string val); 
	public delegate void OnError(string val);
	public delegate void OnSignOut();
	
	private OnSuccess onSuccess;
	private OnError onError;
	private OnSignOut onSignOut;
	
	public void Init(string appId)
	{
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
		
		PlayGameServices.init(appId, true, true, true);
	}
	
	public bool IsLoggedIn()
	{
		// Reads the stored flag instead of asking the plugin, so the answer survives restarts and
		// is available offline.
		return PlayerPrefsWrapper.GetInt("LoggedInGPGS", 0) == 1;
	}
	
	public GPGPlayerInfo RetrieveUserInfo()
	{
		GPGPlayerInfo result = PlayGameServices.getLocalPlayerInfo();
		return result;
	}
	
	public void Login(OnSuccess onSuccess, OnError onError)
	{
		this.onSuccess = onSuccess;
		this.onError = onError;
		PlayGameServices.authenticate();
	}
	
	public void Logout()
	{
		PlayGameServices.signOut();
		// The flag is also cleared here, not only in userSignedOutEvent, so IsLoggedIn turns false
		// at once.
		PlayerPrefsWrapper.SetInt("LoggedInGPGS", 0);
	}

	void authenticationSucceededEvent(string obj)
	{	
		PlayerPrefsWrapper.SetInt("LoggedInGPGS", 1);
		
		if(onSuccess != null) onSuccess(obj);
	}
	
	void authenticationFailedEvent(string obj)
	{
		PlayerPrefsWrapper.SetInt("LoggedInGPGS", 0);
		if(onError != null) onError(obj);
	}
	
	void userSignedOutEvent()
	{
		PlayerPrefsWrapper.SetInt("LoggedInGPGS", 0);
		if(onSignOut != null) onSignOut();
	}
}
