/*
 * On release, and only while the transition manager is in SelectLevel, commits the stored location
 * and difficulty as the level to start. It sets the tutorial flag when the play count is zero.
 */
using UnityEngine;

public class NextButton : MonoBehaviour {
    private GUI3DButton button;

    private void OnEnable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent += OnRelease;
    }

    private void OnDisable() {
        if(button == null) {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent -= OnRelease;
    }


    void OnRelease(GUI3DOnReleaseEvent evt) {
        // In any other state the press does nothing here; from SelectLevel, GoNext goes on to load
        // InGame.
        if(MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState == "SelectLevel") {
            LevelStartPreferences.SelectLocation(LevelStartPreferences.Location, LevelStartPreferences.Difficulty);

            if(ConfigParams.Instance.PlaysCount == 0) {
                LevelStartPreferences.SetStartTutorialFlag();
            }
        }
    }
}
