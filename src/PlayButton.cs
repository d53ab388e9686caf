/*
 * On release, from any menu state, commits the current location and difficulty in
 * LevelStartPreferences as the level to start. It sets the start-tutorial flag when no game has
 * been played yet.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {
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
        LevelStartPreferences.SelectLocation(LevelStartPreferences.Location, LevelStartPreferences.Difficulty);

        if(ConfigParams.Instance.PlaysCount == 0) {
            LevelStartPreferences.SetStartTutorialFlag();
        }
    }
}
