/*
 * On release, reselects the stored location and difficulty, sets the start-tutorial flag and runs
 * the LoadInGame transition.
 */
using UnityEngine;

public class PlayTutorialButton : MonoBehaviour
{
    GUI3DButton button;

    void OnEnable()
    {
        if (button == null)
        {
            button = GetComponent<GUI3DButton>();
        }
        // The handler is bound on enable and removed on disable, so it only fires while the button
        // is active.
        button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }

    void OnDisable()
    {
        if (button == null)
        {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
    }

    void OnRelease(GUI3DOnReleaseEvent evt)
    {
        LevelStartPreferences.SelectLocation(LevelStartPreferences.Location, LevelStartPreferences.Difficulty);
        LevelStartPreferences.SetStartTutorialFlag();
        GUI3DManager.Instance.TransitionManager.ExecuteTransition("LoadInGame");
    }
}
