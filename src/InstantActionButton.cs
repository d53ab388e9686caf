/*
 * Starts a game at once when released. It reselects the saved location and difficulty, flags the
 * tutorial on the very first play, and runs the LoadInGame transition.
 */
using UnityEngine;
using Gts.v1;

public class InstantActionButton : MonoBehaviour {
    GUI3DButton button;

    #region Unity events
    // Use this for initialization
    void OnEnable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }

        button.ReleaseEvent += OnRelease;
    }

    void OnDisable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }

        button.ReleaseEvent -= OnRelease;
    }
    #endregion
        
    void OnRelease(GUI3DOnReleaseEvent evt) {
        LevelStartPreferences.SelectLocation(LevelStartPreferences.Location, LevelStartPreferences.Difficulty);
        
        // A PlaysCount of 0 means no game has been played yet, so the tutorial flag is set before
        // loading.
        if(ConfigParams.Instance.PlaysCount == 0) {
            LevelStartPreferences.SetStartTutorialFlag();
        }

        GUI3DManager.Instance.TransitionManager.ExecuteTransition("LoadInGame");
    }
}
