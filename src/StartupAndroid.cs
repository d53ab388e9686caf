using UnityEngine;

public class StartupAndroid : MonoBehaviour {
	private void Awake() {
		PlayGameServices.enableDebugLog( true );
		
		// Play Games stuff
		PlayGameServices.init( "YOUR_PLAY_GAMES_CLIENT_ID.apps.googleusercontent.com", true, true, true );
		// The social calls (sign-in, its user for the saves and the backend) go through Play Games.
		Social.Active = new SocialAndroid();
	}
}
