/*
 * Pooled slider of leaderboard rows. After each refresh it hides the GUI's processing icon;
 * ClearQueue drops queued avatar downloads.
 */
using UnityEngine;

public class LeaderboardPageSlider : GUI3DPooledPageSlider<LeaderboardScoreData, LeaderboardPage>
{
	public override void OnRefresh()
	{
		MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.OnSlide();	
	}
	
	public override void OnPreRefresh()
	{
	}
	
	public void ClearQueue()
	{
		MonoBehaviorSingletonGUI3D<LeaderboardGUI>.Instance.ClearRequestQueue();
	}

}
