/*
 * A Google Plus sign-in backend for one platform: log in and out, tell whether a session is
 * active, and fetch the player's profile and friends. Each request answers through its success or
 * error callback.
 */
public interface ISolnoLioGooglePlus
{
	void Login(SolnoLioGooglePlus.OnLoginSuccess onSuccess, SolnoLioGooglePlus.OnLoginError onError);
	void Logout(SolnoLioGooglePlus.OnLogoutSuccess onSuccess, SolnoLioGooglePlus.OnLogoutError onError);
	bool IsLoggedIn();
	void RetrieveUserInfo(SolnoLioGooglePlus.OnRetrieveUserInfoSuccess onSuccess, SolnoLioGooglePlus.OnRetrieveUserInfoError onError);
	void RetrieveFriendsInfo(SolnoLioGooglePlus.OnRetrieveFriendsInfoSuccess onSuccess, SolnoLioGooglePlus.OnRetrieveFriendsInfoError onError);
}
