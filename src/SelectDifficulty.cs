/*
 * A difficulty button in the difficulty popup. It is enabled and listens for release only when the
 * unlocked level reaches its Difficulty, and it caches its panel's transition, without which a
 * release does nothing. Releasing stores the choice and closes the popup, then either loads the
 * game or, when already in game at the same location, restarts in place behind a fade. The Easy
 * button also hooks the pad controller so it can take focus after the stick is used.
 */
using UnityEngine;

public class SelectDifficulty : MonoBehaviour
{
    public DifficultyType Difficulty;
    GUI3DButton button;
    GUI3DTransition transition;

    void Awake()
    {
    }

    void OnEnable()
    {
        if (button == null)
        {
            button = GetComponent<GUI3DButton>();
        }
        // The comparison uses the enum order: a button whose Difficulty is above UnlockedLevel is
        // disabled and gets no release handler.
        if (LevelUpManager.Instance.UnlockedLevel >= Difficulty)
        {
                button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
                // The transition is looked up once from the button's panel and stays null if there
                // is no panel.
                if (transition == null && button.GetPanel() != null)
                {
                    transition = button.GetPanel().GetComponent<GUI3DTransition>();
                }
                button.SetEnable(true);
        }
        else
        {
            button.SetEnable(false);
        }

        // Only the Easy button registers ForceSelect, and only in the SelectLevel or Shop states
        // after stick use; removing before adding keeps a single subscription across repeated
        // enables.
        if (Difficulty == DifficultyType.Easy)
        {
            if (GUI3DManager.Instance.TransitionManager.CurrentState == "SelectLevel" || GUI3DManager.Instance.TransitionManager.CurrentState == "Shop")
            {
                if (MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance)
                {
                    if (MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance.HasMovedStick())
                    {
                        MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance.OnPadRefreshedPopupEvent -= ForceSelect;
                        MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance.OnPadRefreshedPopupEvent += ForceSelect;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called by the pad controller's refresh event. It rechecks the same conditions, plus an
    /// active object, before giving this button pad focus.
    /// </summary>
    public void ForceSelect()
    {
        if (Difficulty == DifficultyType.Easy)
        {
            if (GUI3DManager.Instance.TransitionManager.CurrentState == "SelectLevel" || GUI3DManager.Instance.TransitionManager.CurrentState == "Shop")
            {
                if (button && gameObject.activeSelf && MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance)
                {
                    if (MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance.HasMovedStick())
                    {
                        MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance.ForceSelect(button);
                    }
                }
            }
        }
    }

    void OnDisable()
    {
        if (button == null)
        {
            button = GetComponent<GUI3DButton>();
        }
        button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
        // The handler is removed under the same stick condition that was used when adding it.
        if (MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance)
        {
            if (MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance.HasMovedStick())
            {
                MonoBehaviorSingletonGUI3D<GUI3DPadController>.Instance.OnPadRefreshedPopupEvent -= ForceSelect;
            }
        }
    }

    void OnRelease(GUI3DOnReleaseEvent evt)
    {        
        if (transition != null)
        {
            LevelStartPreferences.SelectLocation(LevelStartPreferences.Location, Difficulty);
            GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Yes);
            // A full load happens from MainMenu or after a location change; the tutorial flag is
            // cleared only when loading from outside MainMenu.
            if (Loader.GetLevel() == "MainMenu" || LevelStartPreferences.LocationChanged)
            {
                if (Loader.GetLevel() != "MainMenu")
                {
                    LevelStartPreferences.ResetStartTutorialFlag();
                }
                LevelStartPreferences.ResetLocationChangedFlag();
                GUI3DManager.Instance.ExecuteTransition("LoadInGame");
            }
            else if (Loader.GetLevel() == "InGame")
            {
                // Same location while in game: the level restarts in place behind a 0.3 second
                // white fade instead of reloading.
                CameraFade.Instance.alphaColor = Color.white;
                CameraFade.Instance.FadeOut(0.3f, OnFadeOut);
            }
        }
    }

    /// <summary>
    /// Runs when the fade-out ends: it unpauses, clears the tutorial flag, resets game logic, shows
    /// the HUD and fades back in.
    /// </summary>
    void OnFadeOut()
    {
        PauseManager.Instance.SetPause(false);
        LevelStartPreferences.ResetStartTutorialFlag();
        GameLogic.Instance.Reset();
        GUI3DManager.Instance.ExecuteTransition("GoHud");
        CameraFade.Instance.FadeIn(0.3f);
    }
}
