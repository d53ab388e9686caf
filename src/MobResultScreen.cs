/*
 * Shows a won or lost message for the challenge just played. The first tap finishes any value
 * counters still running. A later tap shows a popup if the player won, or retries if they lost.
 * The popup callbacks decide whether to play again in place or return to the main menu.
 */
using UnityEngine;

public class MobResultScreen : MonoBehaviour {
	public GUI3DText		mobWonText;
	public GUI3DText		mobLostText;

	private ValueCounterGUI[]	valueCounters;
	private bool			waitingPopup;
	private bool			ignoreGoNext;

	private void OnEnable() {
		if(valueCounters == null) {
			// Cached on the first enable, so counters added later are not seen.
			valueCounters = GetComponentsInChildren<ValueCounterGUI>();
		}

		if(MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMobWon) {
			mobWonText.SetVisible(true);
			mobLostText.SetVisible(false);
		} else {
			mobWonText.SetVisible(false);
			mobLostText.SetVisible(true);
		}

		ignoreGoNext = false;
	}

	private void Update() {
		// waitingPopup blocks taps while a popup is open. ignoreGoNext blocks them after the
		// play-again choice until the next enable.
		if(valueCounters != null && !waitingPopup && !ignoreGoNext && Input.GetButtonDown("Fire1")) {
			bool	continueTransition = true;
			
			// A counter counts as running while it is enabled. The tap that skips counters to
			// their final values does not also advance.
			foreach(ValueCounterGUI valueCounter in valueCounters) {
				if(valueCounter.enabled) {
					valueCounter.SetFinalValue();
					continueTransition = false;
				}
			}
			
			if(continueTransition) {
				if(MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMobWon) {
					waitingPopup = true;

					// A win that has not yet reached the objective offers another run. Reaching it
					// shows the completed popup instead.
					if(MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.QualifCurrent < MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.QualifObjective) {
						GUI3DPopupManager.Instance.ShowPopup("MobQualifiedPlayAgain", OnMobQualifiedPlayAgainClose);
					} else {
						GUI3DPopupManager.Instance.ShowPopup("MobQualifiedCompleted", OnMobQualifiedClose);
					}	
				} else {
					MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoTryAgain");
				}
			}
		}
	}

	private void OnMobQualifiedPlayAgainClose(GUI3DPopupManager.PopupResult popupResult) {
		// Guarded so only the first close callback acts.
		if(waitingPopup) {
			waitingPopup = false;
			ignoreGoNext = true;

			if(popupResult == GUI3DPopupManager.PopupResult.OK) {
				MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoHud");

				// Fades out to white. Pause is cleared and the game is reset only after the fade
				// completes, then the screen fades back in.
				CameraFade.Instance.alphaColor = Color.white;
				CameraFade.Instance.FadeOut(0.3f, OnFadeOutComplete);
			} else {
				MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("LoadMainMenu");
			}
		}
	}

	private void OnFadeOutComplete() {
		MonoBehaviorSingleton<PauseManager>.Instance.SetPause(false);
		MonoBehaviorSingleton<GameLogic>.Instance.Reset();
		
		CameraFade.Instance.FadeIn(0.3f);
	}

	private void OnMobQualifiedClose(GUI3DPopupManager.PopupResult popupResult) {
		waitingPopup = false;

		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("LoadMainMenu");
	}
}
