/*
 * Attaches an empty release handler to the GUI3DButton while enabled.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	GUI3DButton button;
	
	void OnEnable() {
		if (button == null) {
			button = GetComponent<GUI3DButton>();
		}
		// Subscribing on enable and unsubscribing on disable leaves at most one handler attached.
		button.ReleaseEvent += OnRelease;
	}
	
	void OnDisable() {
		if (button == null) {
			button = GetComponent<GUI3DButton>();
		}
		button.ReleaseEvent -= OnRelease;
	}
	
	void OnRelease(GUI3DOnReleaseEvent evt) {

	}

}
