/*
 * Turns the GUI3DPadController off while the GUI is in a HUD or resurrect state, and back on in
 * every other state. It tracks the transition manager's state changes.
 */
using UnityEngine;

public class PadControllerEnabler : MonoBehaviour {

	GUI3DPadController padController;

	void Awake() {
		// This subscribes in Awake, so the GUI3DManager singleton must already exist when this
		// object wakes.
		MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.OnChangeState += OnChangeState;
		padController = GetComponent<GUI3DPadController>();
	}

	void OnChangeState(string state) {
		// In the four listed states the pad controller is disabled. Any other state name enables
		// it.
		if (state == "Hud" || state == "IntroHud"  || state == "TutorialHud"  || state == "Resurrect" ) {
			if (padController != null) padController.enabled = false;
		}
		else {
			if (padController != null) padController.enabled = true;
		}
    }
}
