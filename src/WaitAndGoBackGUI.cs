/*
 * On enable, starts a countdown that blocks input for Timer seconds, measured with the GUI
 * manager's delta time. A Fire1 press after that leaves the screen once. If any active mission is
 * completed, or ForceBackTransition is set, it goes through BackTransition. Otherwise it saves
 * level progress, clears the call stack and goes through NextTransition.
 */
using UnityEngine;

public class WaitAndGoBackGUI : MonoBehaviour {
	public float	Timer = 2f;
	public string	BackTransition = "Back";
	public string	NextTransition = "GoTryAgain";

	public bool		ForceBackTransition;

	private float	timer;
	private bool	enableCheck;

	void OnEnable() {
		timer = 0;
		enableCheck = true;
	}

	void Update() {
		if(enableCheck) {
			timer += MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;

			// GetButton, not GetButtonDown, so a press held through the wait also counts once
			// Timer is reached.
			if(Input.GetButton("Fire1")) {
				if(timer >= Timer) {
					enableCheck = false;
					if(!ForceBackTransition) {
						// The first completed mission found in any active slot sends the player
						// back without saving or clearing the call stack.
						for(int i=0; i<MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMissionsSlotsCount(); i++ ) {
					
							Mission	mission = MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMission(i);
							if(mission != null)
							{
								if(mission.completed)
								{
									MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition(BackTransition);

									return;
								}
							}
						}

						MonoBehaviorSingleton<LevelUpManager>.Instance.Save();
						MonoBehaviorSingleton<GUI3DManager>.Instance.ClearCallStack();
						MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition(NextTransition);
					} else {
						MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition(BackTransition);
					}
				}
			}
		}
	}
}
