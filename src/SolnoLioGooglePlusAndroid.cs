/*
 * Turns the static GooglePlusManager events into one callback pair per request. Each public method
 * stores the caller's callbacks in fields, subscribes a private success handler and a private
 * failure handler, and then starts the plugin call. Whichever handler fires first removes both
 * subscriptions and forwards the result. Only one callback pair is held per request kind, so a
 * second call made before the first answer replaces the stored callbacks.
 */
using UnityEngine;

public class SolnoLioGooglePlusAndroid : ISolnoLioGooglePlus 
{
	private SolnoLioGooglePlus.OnLoginSuccess				onLoginSuccess				= null;
	private SolnoLioGooglePlus.OnLoginError				onLoginError				= null;
	private SolnoLioGooglePlus.OnLogoutSuccess			onLogoutSuccess				= null;
	private SolnoLioGooglePlus.OnLogoutError				onLogoutError				= null;
	private SolnoLioGooglePlus.OnRetrieveUserInfoSuccess	onRetrieveUserInfoSuccess	= null;
	private SolnoLioGooglePlus.OnRetrieveUserInfoError	onRetrieveUserInfoError		= null;
	private SolnoLioGooglePlus.OnRetrieveFriendsInfoSuccess	onRetrieveFriendsInfoSuccess	= null;
	private SolnoLioGooglePlus.OnRetrieveFriendsInfoError		onRetrieveFriendsInfoError		= null;
	
	public void Login(SolnoLioGooglePlus.OnLoginSuccess onSuccess, SolnoLioGooglePlus.OnLoginError onError)
	{
		onLoginSuccess	= onSuccess;
		onLoginError	= onError;
				
		// Handlers are attached before GooglePlusManager.Login, so no result can arrive while
		// nothing is listening.
		GooglePlusManager.loginDidSucceedEvent		+= OnLoginSuccess;
		GooglePlusManager.loginDidFailEvent			+= OnLoginError;		
		GooglePlusManager.Login();
	}
	
	public void Logout(SolnoLioGooglePlus.OnLogoutSuccess onSuccess, SolnoLioGooglePlus.OnLogoutError onError)
	{
		onLogoutSuccess	= onSuccess;
		onLogoutError	= onError;
		
		GooglePlusManager.logoutDidSucceedEvent		+= OnLogoutSuccess;
		GooglePlusManager.logoutDidFailEvent		+= OnLogoutError;
		GooglePlusManager.Logout();	
	}

	public bool IsLoggedIn()
	{
		return GooglePlusManager.IsLoggedIn();
	}
		
	public void RetrieveUserInfo(SolnoLioGooglePlus.OnRetrieveUserInfoSuccess onSuccess, SolnoLioGooglePlus.OnRetrieveUserInfoError onError)
	{
		onRetrieveUserInfoSuccess	= onSuccess;
		onRetrieveUserInfoError		= onError;
		
		GooglePlusManager.requestUserDataSucceededEvent	+= OnRetrieveUserInfoSuccess;
		// requestFailedEvent is shared with the friends request, so while both requests are
		// pending a single failure reaches both error handlers and ends both requests.
		GooglePlusManager.requestFailedEvent			+= OnRetrieveUserInfoError;	
		GooglePlusManager.RetrieveUserInfo();
	}

	public void RetrieveFriendsInfo(SolnoLioGooglePlus.OnRetrieveFriendsInfoSuccess onSuccess, SolnoLioGooglePlus.OnRetrieveFriendsInfoError onError)
	{
		onRetrieveFriendsInfoSuccess = onSuccess;
		onRetrieveFriendsInfoError = onError;
		
		// Unlike the other requests, friends are fetched only during an active session; otherwise
		// the error callback runs at once and nothing is subscribed.
		if(GooglePlusManager.IsLoggedIn())
		{
			GooglePlusManager.requestUserFriendsSucceededEvent	+= OnRetrieveFriendsInfoSuccess;
			GooglePlusManager.requestFailedEvent				+= OnRetrieveFriendsInfoError;	
			GooglePlusManager.RetrieveFriendsInfo();
		}
		else if(onError != null)
			onError("Google Plus not logged in");
	}
	
	private void OnLoginSuccess()
	{
		// Both login handlers are removed together, so the subscriptions added in Login are undone
		// whether the plugin reports success or failure.
		GooglePlusManager.loginDidSucceedEvent		-= OnLoginSuccess;
		GooglePlusManager.loginDidFailEvent			-= OnLoginError;
		
		if(onLoginSuccess != null)
			onLoginSuccess();
	}
	
	private void OnLoginError(string error)
	{
		GooglePlusManager.loginDidSucceedEvent		-= OnLoginSuccess;
		GooglePlusManager.loginDidFailEvent			-= OnLoginError;
		
		// The null check matters because SolnoLioGP's start-up login passes no error callback.
		if(onLoginError != null)
			onLoginError(error);
	}
	
	private void OnLogoutSuccess()
	{
		GooglePlusManager.logoutDidSucceedEvent		-= OnLogoutSuccess;
		GooglePlusManager.logoutDidFailEvent		-= OnLogoutError;
		
		if(onLogoutSuccess != null)
			onLogoutSuccess();
	}
	
	
	private void OnLogoutError(string error)
	{
		GooglePlusManager.logoutDidSucceedEvent		-= OnLogoutSuccess;
		GooglePlusManager.logoutDidFailEvent		-= OnLogoutError;
		
		if(onLogoutError != null)
			onLogoutError(error);
	}
	
	private void OnRetrieveUserInfoSuccess(SocialUserData userData)
	{
		// Unsubscribing before the callback runs means a callback that starts a new request of the
		// same kind keeps its fresh subscriptions.
		GooglePlusManager.requestUserDataSucceededEvent	-= OnRetrieveUserInfoSuccess;
		GooglePlusManager.requestFailedEvent			-= OnRetrieveUserInfoError;
		
		if(onRetrieveUserInfoSuccess != null)
			onRetrieveUserInfoSuccess(userData);
	}

	private void OnRetrieveUserInfoError(string error)
	{
		GooglePlusManager.requestUserDataSucceededEvent	-= OnRetrieveUserInfoSuccess;
		GooglePlusManager.requestFailedEvent			-= OnRetrieveUserInfoError;
		
		if(onRetrieveUserInfoError != null)
			onRetrieveUserInfoError(error);
	}
	
	private void OnRetrieveFriendsInfoSuccess(SocialUserFriend[] friends)
	{
		GooglePlusManager.requestUserFriendsSucceededEvent	-= OnRetrieveFriendsInfoSuccess;
		GooglePlusManager.requestFailedEvent				-= OnRetrieveFriendsInfoError;
		
		if(onRetrieveFriendsInfoSuccess != null)
			onRetrieveFriendsInfoSuccess(friends);
	}
	
	private void OnRetrieveFriendsInfoError(string error)
	{
		GooglePlusManager.requestUserFriendsSucceededEvent	-= OnRetrieveFriendsInfoSuccess;
		GooglePlusManager.requestFailedEvent				-= OnRetrieveFriendsInfoError;
		
		if(onRetrieveFriendsInfoError != null)
			onRetrieveFriendsInfoError(error);	
	}
	
}
