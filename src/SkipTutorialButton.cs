/*
 * On release, fades the camera out to white, skips the tutorial, and fades back in. A flag blocks
 * repeat presses while the fade is running.
 */
using UnityEngine;

public class SkipTutorialButton : MonoBehaviour {
	
	private GUI3DInteractiveObject button;
	private bool fading = false;

	void OnEnable() {
		if (button == null) {
			button = GetComponent<GUI3DInteractiveObject>();
		}
		button.ReleaseEvent += OnRelease;

		fading = false;
	}
	
	void OnDisable() {
		if (button == null) {
			button = GetComponent<GUI3DInteractiveObject>();
		}
		button.ReleaseEvent -= OnRelease;
	}
	
	void OnRelease(GUI3DOnReleaseEvent evt) {
		// Releases during a fade are ignored, so SkipTutorial runs once per fade.
		if(!fading) {
			CameraFade.Instance.alphaColor = Color.white;
			CameraFade.Instance.FadeOut(0.3f, OnFadeOut);
			fading = true;
		}
	}

	/// <summary>
	/// This runs when the 0.3 s fade-out completes. The tutorial is skipped while the screen is
	/// fully white, then the screen fades back in.
	/// </summary>
	void OnFadeOut() {
		fading = false;
		TutorialTrackGenerator.Instance.SkipTutorial();
		CameraFade.Instance.FadeIn(0.3f);
	}

}
