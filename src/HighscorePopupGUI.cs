/*
 * Pops up a progress panel once the running score passes NearHighscorePercent of the stored
 * highscore, and again, with a hint and sound, when the score beats it. While the panel is
 * visible, the bar and text show score/highscore. Nothing happens while the highscore is below
 * MinHighscoreToReport. The show* flags record which popup is due and the *Done flags let each
 * popup play once per run; a falling score counts as a new run and clears them all.
 */
using UnityEngine;

public class HighscorePopupGUI : MonoBehaviour {
    public GUI3DTransition hintTransition;
    public GUI3DTransition transition;
    public GUI3DObject Icon;
    public GUI3DObject IconBackground;
    public GUI3DText DescriptionText;
    public GUI3DText ProgressText;
    public GUI3DProgressBar ProgressBar;

    public int MinHighscoreToReport = 4000;
    public float NearHighscorePercent = 0.8f;

    int lastScore;
    bool showNearHighscore = false;
    bool showNewHighscore = false;
    bool showNearHighscoreDone = false;
    bool showNewHighscoreDone = false;

    public void Awake() {
        // Starting at -1 keeps the first Update from seeing a score drop.
        lastScore = -1;
    }

    public void Update() {
        int highscore = CharHelper.GetAvatar().score.Highscore;
        if (highscore < MinHighscoreToReport) { return; }

        int currentScore = CharHelper.GetAvatar().score.Score;
        if (currentScore < lastScore) {
            showNearHighscore = false;
            showNearHighscoreDone = false;
            showNewHighscore = false;
            showNewHighscoreDone = false;
        }

        // With highscore 5000 and the default 0.8, the near popup is due above 4000 points and the
        // new-highscore popup above 5000.
        bool isNearHighscore = currentScore > highscore * NearHighscorePercent;
        bool isHighscore = currentScore > highscore;

        if (isHighscore) {
            showNewHighscore = true;
            showNearHighscore = false;
        } else if (isNearHighscore) {
            showNearHighscore = true;
        }

        // At most one popup starts per frame, and none while the panel is still showing; the
        // new-highscore popup takes precedence.
        if (IsShowing()) {
            UpdateProgress();
        } else if (showNewHighscore && !showNewHighscoreDone) {
            ShowNewHighscore();
            showNewHighscoreDone = true;
        } else if (showNearHighscore && !showNearHighscoreDone) {
            ShowNearHighscore();
            showNearHighscoreDone = true;
        }

        lastScore = currentScore;
    }

    private void ShowNewHighscore() {
        MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_MISSION_COMPLETE);
        DescriptionText.Text = "New Highscore";
        UpdateIcon();
        UpdateProgress();
        transition.StartIntroTransition();
        hintTransition.StartTransition();
        MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_NEW_HIGHSCORE);
    }

    private void ShowNearHighscore() {
        MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_MISSION_COMPLETE);
        DescriptionText.Text = "Highscore";
        UpdateIcon();
        UpdateProgress();
        transition.StartIntroTransition();
    }

    private void UpdateProgress() {
        int currentScore = CharHelper.GetAvatar().score.Score;
        int highscore = CharHelper.GetAvatar().score.Highscore;

        // Clamping stops the bar at 100 once the highscore is beaten; 4500 of 5000 gives 90 and
        // "4500/5000".
        if (currentScore > highscore) {
            currentScore = highscore;
        }

        ProgressBar.Progress = (int)(100f * currentScore / highscore);
        ProgressText.Text = string.Format("{0}/{1}", currentScore, highscore);
    }

    private void UpdateIcon() {
    }

    /// <summary>
    /// Counts as showing in every transition state except Hide, including intro and outro.
    /// </summary>
    public bool IsShowing() {
        return transition.CurrentState != GUI3DTransition.States.Hide;
    }
}
