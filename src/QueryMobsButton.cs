/*
 * On release, checks three things in order: network reachability, then social sign-in, then
 * challenge availability. Without a connection it shows an error. Without sign-in it shows a login
 * popup and continues only if the user confirms and is then authenticated. Otherwise it opens the
 * challenge screen, or a popup saying when the next challenge starts or that none is available.
 */
using System;
using UnityEngine;

public class QueryMobsButton : MonoBehaviour {
	private GUI3DInteractiveObject	button;

	void OnEnable() {
		// The component is looked up in both enable and disable, so either may run first.
		if(button == null) {
			button = GetComponent<GUI3DInteractiveObject>();
		}

		button.ReleaseEvent += OnRelease;
	}

	void OnDisable() {
		if(button == null) {
			button = GetComponent<GUI3DInteractiveObject>();
		}

		button.ReleaseEvent -= OnRelease;
	}

	public void OnRelease(GUI3DOnReleaseEvent evt) {
		bool isAuthenticated = false;
		
		isAuthenticated = Social.localUser.authenticated;

		if(Application.internetReachability == NetworkReachability.NotReachable) {
			GUI3DPopupManager.Instance.ShowPopup("Error", "No internet connection available.");
		} else if(!isAuthenticated) {
			GUI3DPopupManager.Instance.ShowPopup("SocialLogin", OnSocialLogin);
		} else {
			ShowMob();
		}
	}

	/// <summary>
	/// Both checks must pass; dismissing the popup or failing to sign in leaves the player where
	/// they are.
	/// </summary>
	private void OnSocialLogin(GUI3DPopupManager.PopupResult res) {
		if(res == GUI3DPopupManager.PopupResult.OK) {
			if(Social.localUser.authenticated) {
				ShowMob();
			}
		}
	}

	private void ShowMob() {
		FredMobData challengeData = null;
		if (StartupInfoManager.StartupInfo != null) {
			challengeData = StartupInfoManager.StartupInfo.mobCurrent;
		}

		if(challengeData != null) {
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMob");
		} else if(StartupInfoManager.StartupInfo != null && StartupInfoManager.StartupInfo.nextMobDate != DateTime.MinValue) {
			GUI3DPopupManager.Instance.ShowPopup("NextMobIn");
		} else {
			GUI3DPopupManager.Instance.ShowPopup("NoMobAvailable");
		}
	}
}
