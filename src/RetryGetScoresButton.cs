/*
 * Hidden at Awake. LeaderboardGUI shows it after a failed score query. On release it runs
 * LoadLeaderboard again, which hides it. The release handler follows enable and disable.
 */
using UnityEngine;

public class RetryGetScoresButton : MonoBehaviour
{
	private GUI3DButton button;
	
	private void Awake()
	{
		if (button == null) {
			button = GetComponent<GUI3DButton> ();	
		}
		
		button.SetVisible (false);
	}
	private void OnEnable()
	{
		if (button == null) {
			button = GetComponent<GUI3DButton> ();	
		}
		
		button.ReleaseEvent += OnRelease;
	}
	
	private void OnDisable()
	{
		if (button == null) {
			button = GetComponent<GUI3DButton> ();	
		}
		
		button.ReleaseEvent -= OnRelease;
	}
	
	private void OnRelease(GUI3DOnReleaseEvent evt)
	{
		MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.LoadLeaderboard ();
	}
}
