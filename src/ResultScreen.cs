/*
 * Lets the player tap through the result screen. A first press jumps all running counters to their
 * final values, and a press after they have all finished moves on to mission-complete or the next
 * screen.
 */
using UnityEngine;

public class ResultScreen : MonoBehaviour {

	public bool ForceMissionComplete = false;
	ValueCounterGUI[] valueCounters;
	
	void OnEnable () {
		if (valueCounters == null) {
			valueCounters = GetComponentsInChildren<ValueCounterGUI>();
		}

	}
	
	void Update () {
		if (valueCounters != null) {
			// Input is ignored while any GUI transition is running.
			if(MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.ExecutingTransition == false) {
				if (Input.GetButtonDown("Fire1") || GUI3DPadController.CheckPadFire()) {
					bool allCountersFinished = true;
					foreach (ValueCounterGUI counter in valueCounters) {
						// A counter disables itself once it reaches its final value, so an enabled
						// counter is still counting. One such counter is enough to make this press
						// only a skip.
						if (counter.enabled == true) {
							counter.SetFinalValue();
							allCountersFinished = false;
						}
					}
					if (allCountersFinished == true) {
						// ForceMissionComplete shows the mission-complete screen even when the
						// missions manager reports no completed missions.
						if(ForceMissionComplete) {
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMissionComplete");
							return;
						}

						if(MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMissionsCompleted() != null &&
						   MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMissionsCompleted().Count > 0) {
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMissionComplete");
						} else {
							MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext");
						}
					}
				}
			}
		}
	}
}
