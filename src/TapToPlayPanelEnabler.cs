/*
 * Checks the tap-to-play panel every frame. It plays the panel's intro while the menu rests in the
 * MainMenu state with no popup open, and the outro otherwise. While the panel is fully shown,
 * joystick button 11, or a pad fire with no stick movement, selects the stored location and
 * difficulty and loads the game.
 */
using UnityEngine;

public class TapToPlayPanelEnabler : MonoBehaviour
{
    public GUI3DText text;

    GUI3DTransition transition;
    private GUI3DPadController pad;

    void OnEnable()
    {
        if (transition == null)
        {
            transition = GetComponent<GUI3DTransition>();
        }

        // The pad controller is fetched from the GUI3DManager each time the panel is enabled.
        pad = MonoBehaviorSingleton<GUI3DManager>.Instance.GetComponent<GUI3DPadController>();

        // On SHIELD devices the prompt text is replaced with the pad wording.
        if (QualityManager.IsSHIELD())
        {
            text.Text = "Press START to play!";
        }
    }

    void OnDisable()
    {
    }

    void Update()
    {
        if (MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState == "MainMenu" &&
            !MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.ExecutingTransition)
        {
            if (transition.CurrentState != GUI3DTransition.States.Show &&
                GUI3DPopupManager.Instance.CurrentPopup == null)
            {
                transition.StartIntroTransition();
            }
            else if (transition.CurrentState != GUI3DTransition.States.Hide &&
                GUI3DPopupManager.Instance.CurrentPopup != null)
            {
                transition.StartOutroTransition();
            }
        }
        else
        {
            // Outside the idle main menu, the outro is started unless the panel is already hidden
            // or already leaving.
            if (transition.CurrentState != GUI3DTransition.States.Hide && transition.CurrentState != GUI3DTransition.States.Outro)
            {
                transition.StartOutroTransition();
            }
        }

        // A fire that comes with stick movement is ignored, so pushing the stick is never taken as
        // a start.
        bool hasMoved = pad.HasMovedStick();

        if (transition.CurrentState == GUI3DTransition.States.Show)
        {
            if (Input.GetKeyDown(KeyCode.JoystickButton11) || (GUI3DPadController.CheckPadFire() && ! hasMoved))
            {
                LevelStartPreferences.SelectLocation(LevelStartPreferences.Location, LevelStartPreferences.Difficulty);

                // A player with no plays yet gets the tutorial flag before the game loads.
                if (ConfigParams.Instance.PlaysCount == 0)
                {
                    LevelStartPreferences.SetStartTutorialFlag();
                }

                MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.ExecuteTransition("LoadInGame");
            }
        }
    }
}
