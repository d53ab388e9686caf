/*
 * Plays a pop-in GUI sound whenever a GUI3DPopFrontTransition starts running forward. The sound
 * comes from whichever sound list is active, in-game or menu. It listens for transition start
 * events while enabled.
 */
using UnityEngine;

public class PopFrontSound : MonoBehaviour {

    public GUI3DPopFrontTransition transition;

	void OnEnable () {		
		if (transition == null) {
			transition = GetComponent<GUI3DPopFrontTransition>();
		}

		if (transition != null) {
			transition.TransitionStartEvent += OnStartTransition;
			// This covers a transition that is already running forward at the moment this
			// component becomes enabled, which the event subscription alone would not catch.
			if (transition.CurrentState == GUI3DTransition.States.Forward) {
				PlaySound(transition.CurrentState);
			}
		}
	}

	void OnDisable () {	
		if (transition == null) {
			transition = GetComponent<GUI3DPopFrontTransition>();
		}

		if (transition != null) {
			transition.TransitionStartEvent -= OnStartTransition;
		}
	}

	void PlaySound(GUI3DTransition.States state) {
		// Only the Forward state plays a sound. The in-game list is checked first, and when
		// neither list is active nothing plays.
		if(state == GUI3DTransition.States.Forward && MonoBehaviorSingleton<SoundManager>.Instance != null) {
			if(MonoBehaviorSingleton<SoundManager>.Instance.IsSoundListActive("SoundListInGame")) {
				MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdInGame>(SndIdInGame.SND_POP_IN);
			} else if(MonoBehaviorSingleton<SoundManager>.Instance.IsSoundListActive("SoundListMenu")) {
				MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdMenu>(SndIdMenu.SND_MENU_POP_IN);
			}
		}
	}

	void OnStartTransition(GUI3DOnTransitionStartEvent evt) {
		// The state is read from the event's target, not from the cached transition field.
		PlaySound(evt.Target.CurrentState);
	}
}
