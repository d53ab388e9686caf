/*
 * Displays tutorial step progress: a title, a step description, "count / max" text, a progress bar
 * and a completion icon, plus a mission icon. ShowProgressInteger and ShowProgressFloat set the
 * description and the number format, then call UpdateProgress. UpdateProgress caches the last
 * count and max, so repeated calls with the same values redraw nothing. The progress bar intro
 * plays when the count rises from zero, and the completion icon plays once the count reaches max.
 */
using UnityEngine;

public class TutorialProgressGUI : MonoBehaviorSingletonGUI3D<TutorialProgressGUI>
{
    public GUI3DObject Icon;
    public GUI3DObject IconBackground;
    public GUI3DText titleText;
    public GUI3DText stepDescriptionText;
    public GUI3DText progressText;
    public GUI3DProgressBar progressBar;
    public GUI3DTransition missionCompleteIconTransition;
    public GUI3DTransition titleTransition;
    public GUI3DTransition progressBarTransition;

    /// <summary>
    /// Chosen by the Show methods and kept for later direct UpdateProgress calls, so those reuse
    /// the last format.
    /// </summary>
    private bool useInteger = false;
    /// <summary>
    /// The -1 starting values make the first update with non-negative numbers always redraw.
    /// </summary>
    private float lastMax = -1;
    private float lastCount = -1;
    protected override void Initialize()
    {
        missionCompleteIconTransition.Reset();
    }
    //
    // Public
    //
    public void ShowProgressInteger(string description, int count, int max)
    {
        stepDescriptionText.Text = description;
        useInteger = true;
        UpdateProgress(count, max);
    }
    public void ShowProgressFloat(string description, float count, float max)
    {
        stepDescriptionText.Text = description;
        useInteger = false;
        UpdateProgress(count, max);
    }
    public void UpdateProgress(float count, float max)
    {
        // Clamping keeps the text from reading above max and the bar from passing 100.
        if (count > max) count = max;
        if (lastCount != count || lastMax != max)
        {
            // Fires only when moving from exactly 0. The first update after start sees lastCount
            // -1, so a first call with count 3 does not start this intro.
            if (lastCount == 0 && count > 0) progressBarTransition.StartIntroTransition();
            lastCount = count;
            lastMax = max;
            if (useInteger)
            {
                // The "0" format rounds to whole numbers, e.g. count 3 and max 5 give "3 / 5".
                progressText.Text = string.Format("{0:0} / {1:0}", count, max);
            }
            else
            {
                // Two decimals, e.g. 2.5 and 10 give "2.50 / 10.00".
                progressText.Text = string.Format("{0:0.00} / {1:0.00}", count, max);
            }

            if (count >= max)
                missionCompleteIconTransition.StartIntroTransition();
            else
                missionCompleteIconTransition.Reset();

            // Percent is truncated toward zero: count 1 of max 3 gives 33.33, stored as 33.
            progressBar.Progress = (int)(100 * count / max);
        }
    }
    public void ShowTitle(string title)
    {
        titleText.Text = title;
        titleTransition.StartIntroTransition();
    }
    public void UpdateIcon(MissionIconType icon)
    {
        Icon.SetVisible(true);
        Icon.ObjectSize = Vector2.zero;
        string skinId = MissionIconFactory.GetSkinId(icon);
        // An empty skin id leaves the icon's previous material in place; it is still made visible
        // above.
        if (!string.IsNullOrEmpty(skinId)) {
            GUI3DSkin skin = GUI3DGlobalParameters.Instance.GetSkin("Mission_Icons", skinId);
            if (skin != null) Icon.RefreshMaterial((GUI3DSkinType)skin.id);
        }

        if (IconBackground)
        {
            IconBackground.SetVisible(true);
            IconBackground.ObjectSize = Vector2.zero;
            // The background is optional and always uses the same "Background_Easy" skin, whatever
            // icon is chosen.
            IconBackground.RefreshMaterial((GUI3DSkinType)GUI3DGlobalParameters.Instance.GetSkin("Mission_Icons", "Background_Easy").id);
        }
    }
    public void Hide()
    {
        titleTransition.StartOutroTransition();
        progressBarTransition.StartOutroTransition();
    }
}
