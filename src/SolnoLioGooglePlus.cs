/*
 * The callbacks of the Google Plus requests: a success and an error callback for each of login,
 * logout, profile and friends. An error callback gets the error's text.
 */
public static class SolnoLioGooglePlus
{
	public delegate void OnLoginSuccess();
	public delegate void OnLoginError(string error);
	public delegate void OnLogoutSuccess();
	public delegate void OnLogoutError(string error);
	public delegate void OnRetrieveUserInfoSuccess(SocialUserData userData);
	public delegate void OnRetrieveUserInfoError(string error);
	public delegate void OnRetrieveFriendsInfoSuccess(SocialUserFriend[] friends);
	public delegate void OnRetrieveFriendsInfoError(string error);
}
