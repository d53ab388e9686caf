using UnityEngine;

public class StartupAndroid : MonoBehaviour {
	private void Awake() {
		PlayGameServices.enableDebugLog( true );
		
		// Play Games stuff
		PlayGameServices.init( "YOUR_PLAY_GAMES_CLIENT_ID.apps.googleusercontent.com", true, true, true );
	}
}
