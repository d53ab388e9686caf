/*
 * Starts the early-start intro transition when the avatar owns at least one early start. If the
 * tutorial is running, it waits for the tutorial's finish event, starts the transition then, and
 * unsubscribes.
 */
using UnityEngine;

public class EarlyStartManager : MonoBehaviorSingleton<EarlyStartManager>
{
	public GUI3DTransition EarlyStartTransition;

    public void Reset()
	{
		if(EarlyStartTransition != null && CharHelper.Available && CharHelper.GetAvatar().inventory.GetEarlyStarts() > 0)
        {
			//Have to wait for the tutorial to complete before we do the early start transition.
			if(TrackManager.Instance.TutorialActive)
			{
				TutorialTrackGenerator.Instance.OnTutorialFinish += OnTutorialFinish;
			}
			else
			{
				EarlyStartTransition.StartOnEnable = true;
				EarlyStartTransition.StartIntroTransition();
			}
		}
	}
	
	private void OnTutorialFinish()
	{
		TutorialTrackGenerator.Instance.OnTutorialFinish -= OnTutorialFinish;
		EarlyStartTransition.StartIntroTransition();
	}
}
