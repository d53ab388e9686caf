/*
 * Sets scene brightness each time the GUI transition manager changes state. HUD states and the
 * tutorial get full brightness, and every other screen is dimmed.
 */
using UnityEngine;

public class ScreenDarkenManager : MonoBehaviour {

	GUI3DTransitionManager transMgr;

	void OnEnable() {
		if (transMgr == null) {
			transMgr = GetComponent<GUI3DTransitionManager>();
		}

		if (transMgr != null) {
			transMgr.OnChangeState += OnChangeState;
		}
	}

	void OnDisable() {
		if (transMgr != null) {
			transMgr.OnChangeState -= OnChangeState;
		}
	}

	void OnChangeState (string state) {
        // A non-null active weather counts as dynamic lighting. Outside the tutorial, it sets the
        // third brightness argument to false.
        bool dynamicLighting = MonoBehaviorSingleton<WeatherManager>.Instance.ActiveWeather != null;
        // An active tutorial keeps full brightness with false as the third argument, whatever the
        // state.
        if (MonoBehaviorSingleton<TrackManager>.Instance != null && MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive) { 
            MonoBehaviorSingleton<LightingManager>.Instance.SetBrightness(1f, 0.1f, false);
        } else if (state == "Hud" || state == "TutorialHud" || state == "IntroHud" || state == "NoHud") {
			MonoBehaviorSingleton<LightingManager>.Instance.SetBrightness(1f, 0.1f, !dynamicLighting);
		} else {
			// Non-HUD screens such as menus and popups dim to 0.2, with the same 0.1 second
			// argument used for full brightness.
			MonoBehaviorSingleton<LightingManager>.Instance.SetBrightness(0.2f, 0.1f, !dynamicLighting);
		}
	}

}
