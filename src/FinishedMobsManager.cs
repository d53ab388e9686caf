/*
 * Every frame while a mob manager exists, asks FredMobCompletedMobs to check finished mobs against
 * the server. Once the local user is signed in, it shows the MobFinished popup for the next
 * finished mob. The popup appears only in the MainMenu state with no other popup open, and at most
 * once for each instance of this component.
 */
using UnityEngine;
using Fredante;

public class FinishedMobsManager : MonoBehaviour
{
    private bool finishedMobsShown = false;
   
#region Unity events
    public void Update()
    {
		if (FredMobManager.Instance == null) {
			return;
		}
		UpdateFinishedMobs();
		if(!this.finishedMobsShown) {
			TryToShowFinishedMobs();
		}
	}
#endregion
	
	private void TryToShowFinishedMobs() {
		bool authenticated = false;
		authenticated = Social.localUser.authenticated;
		if(authenticated) {
			FredMobRewardData mobFinished;
			int finishedMobSlot = FredMobCompletedMobs.GetNextFinishedAndCompletedAndValidatedMob(out mobFinished);
			
			// A negative slot means no finished mob is ready.
			if(finishedMobSlot >= 0 && GUI3DManager.Instance.TransitionManager.CurrentState == "MainMenu" && GUI3DPopupManager.Instance.CurrentPopup == null) {
				GUI3DPopupManager.Instance.ShowPopup("MobFinished");
				this.finishedMobsShown = true;
			}
		}
	}

    private void UpdateFinishedMobs()
    {
        FredMobCompletedMobs.CheckFinishedMobsAgainstServer();
    }
}
