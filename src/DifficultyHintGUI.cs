/*
 * Flashes the current difficulty name, in a colour set per difficulty, through a transition when
 * the component starts. It flashes again after any game reset that changed the difficulty. It
 * subscribes to GameLogic's reset event in Start and unsubscribes in OnDestroy, but only if
 * GameLogic is still available.
 */
using UnityEngine;

public class DifficultyHintGUI : MonoBehaviour {

    public Color easyColor;
    public Color normalColor;
    public Color hardColor;
    public Color nightmareColor;
    public GUI3DText difficultyValue;
    public GUI3DTransition transition;

    DifficultyType difficulty;

    public void Start() 
    {
        MonoBehaviorSingleton<GameLogic>.Instance.OnResetEvent += OnGameReset;

        ShowHint();
    }

    public void OnDestroy() 
    {
        if (MonoBehaviorSingleton<GameLogic>.IsAvailable()) {
            MonoBehaviorSingleton<GameLogic>.Instance.OnResetEvent -= OnGameReset;
        }
    }

    /// <summary>
    /// The hint is skipped while an early start is held, while a resume countdown is running, or
    /// when the game mode turns it off.
    /// </summary>
    protected void ShowHint()
    {
        // Do not show if there is early start
        if (CharHelper.GetAvatar().inventory.GetEarlyStarts() > 0) { return; }

        // Do not display hint if user is in a time countdown
        if (MonoBehaviorSingletonGUI3D<ResumeCountDownGUI>.Instance && MonoBehaviorSingletonGUI3D<ResumeCountDownGUI>.Instance.IsCounting()) { return; }

        if (!GameModeManager.ShowDifficultyHint()) { return; }

        DifficultyType difficulty = MonoBehaviorSingleton<DifficultyParameters>.Instance.CurrentDifficulty;

        if (difficultyValue) {
            difficultyValue.Text = difficulty.ToString();
            // A difficulty not listed in the switch stays white.
            Color color = Color.white;
            switch (difficulty) {
            case DifficultyType.Easy:
                color = easyColor;
                break;
            case DifficultyType.Hard:
                color = hardColor;
                break;
            case DifficultyType.Nightmare:
                color = nightmareColor;
                break;
            case DifficultyType.Normal:
                color = normalColor;
                break;
            default:
                break;
            }
            difficultyValue.Color = color;
            // The text and colour are assigned first and then applied together by RefreshText.
            difficultyValue.RefreshText();
        }

        // The transition plays even when no difficultyValue text is set.
        transition.StartTransition();
    }

    public void OnGameReset() {
        // Comparing the current and previous difficulty stops a reset at an unchanged difficulty
        // from replaying the hint.
        if (MonoBehaviorSingleton<DifficultyParameters>.Instance.CurrentDifficulty != MonoBehaviorSingleton<DifficultyParameters>.Instance.PreviousDifficulty) {
            ShowHint();
        }
    }
}
