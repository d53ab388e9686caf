/*
 * Displays one mission as a description, an icon, a difficulty background, a progress bar and a
 * counter, plus optional completion and tag icons. Callers pass a mission to UpdateMission
 * repeatedly. It redraws everything when the mission, its difficulty or its iteration changed,
 * redraws only the progress when that alone changed, and hides everything when given null. Update
 * keeps the progress current for an active mission. The last* fields cache what is shown, so
 * unchanged frames do no work.
 */
using UnityEngine;
using Metagame;

public class MissionGUI : MonoBehaviour
{

  public const string ICON_BACKGROUND_EASY_SKIN = "Background_Easy";
  public const string ICON_BACKGROUND_NORMAL_SKIN = "Background_Normal";
  public const string ICON_BACKGROUND_HARD_SKIN = "Background_Hard";
  public const string ICON_BACKGROUND_HARD_NIGHTMARE = "Background_Nightmare";

  public GUI3DObject Icon;
  public GUI3DObject IconBackground;

  public GUI3DText missionDescriptionText;

  public GUI3DText progressText;
  public GUI3DProgressBar progressBar;

  public GUI3DObject missionCompleteIcon;
  public GUI3DTransition missionCompleteIconTransition;

  public GUI3DObject taggedMissionIcon;

  protected Mission currentMission;

  /// <summary>
  /// These cache progress, difficulty and iteration. -1 means nothing is shown, so any real mission
  /// value counts as a change.
  /// </summary>
  private int lastProgress;
  private int lastDifficulty;
  private int lastIteration;

  public virtual void Awake()
  {
    lastIteration = -1;
    lastDifficulty = -1;
    lastProgress = -1;
    missionDescriptionText.SetVisible(false);
    progressText.SetVisible(false);
    progressBar.SetVisible(false);
    Icon.SetVisible(false);
    // With a transition, the completion icon is hidden by resetting the transition. The plain icon
    // is hidden only when no transition is set.
    if (missionCompleteIconTransition)
    {
      missionCompleteIconTransition.Reset();
    }
    else if (missionCompleteIcon)
    {
      missionCompleteIcon.SetVisible(false);
    }
  }

  /// <summary>
  /// A different mission, or the same object after its difficulty or iteration changed, gets a full
  /// redraw. Otherwise only a changed real-time progress is redrawn.
  /// </summary>
  public void UpdateMission(Mission mission)
  {
    if (mission == null)
    {
      // Clearing only while a mission is shown keeps repeated null calls from redoing the hide
      // every frame.
      if (currentMission != null)
      {
        currentMission = null;
        lastIteration = -1;
        lastDifficulty = -1;
        lastProgress = -1;
        missionDescriptionText.SetVisible(false);
        progressText.SetVisible(false);
        progressBar.SetVisible(false);
        Icon.SetVisible(false);
        if (IconBackground)
        {
          IconBackground.SetVisible(false);
        }

        if (taggedMissionIcon != null)
        {
          taggedMissionIcon.SetVisible(false);
        }

        if (missionCompleteIconTransition)
        {
          missionCompleteIconTransition.Reset();
        }
        else if (missionCompleteIcon)
        {
          missionCompleteIcon.SetVisible(false);
        }
      }
    }
    else if (currentMission == null || currentMission != mission || currentMission.difficulty != lastDifficulty || currentMission.iteration != lastIteration)
    {
      currentMission = mission;
      lastDifficulty = mission.difficulty;
      lastIteration = mission.iteration;
      UpdateName();
      UpdateIcon();
      UpdateTaggedMissionIcon();
      UpdateProgress();
    }
    else if (currentMission.GetProgressRealTime() != lastProgress)
    {
      UpdateProgress();
    }
  }

  public virtual void OnDestroy()
  {
  }

  public virtual void Update()
  {
    // Only active missions refresh here. An inactive one keeps its last shown progress until
    // UpdateMission sees a change.
    if (currentMission != null && currentMission.missionActive && currentMission.GetProgressRealTime() != lastProgress)
    {
      UpdateProgress();
    }
  }

  /// <summary>
  /// The bar takes a percent. With 3 of 8, 300 / 8 = 37.5, which is cast to 37, and the text reads
  /// 3/8.
  /// </summary>
  private void UpdateProgress()
  {
    int currentProgress = currentMission.GetProgressRealTime();
    lastProgress = currentProgress;
    progressBar.SetVisible(true);
    progressBar.Progress = (int) (100 * currentProgress / (float)currentMission.ParameterAmount);
    progressText.SetVisible(true);
    progressText.Text = string.Format("{0}/{1}", currentProgress, currentMission.ParameterAmount);
    // The completion icon shows only when progress equals ParameterAmount exactly; any other value
    // resets or hides it.
    if (currentProgress != currentMission.ParameterAmount)
    {
      if (missionCompleteIconTransition)
      {
        missionCompleteIconTransition.Reset();
      }
      else if (missionCompleteIcon)
      {
        missionCompleteIcon.SetVisible(false);
      }
    }
    else
    {
      // Resetting before the intro restarts the completion animation from its start each time
      // completion is redrawn.
      if (missionCompleteIconTransition)
      {
        missionCompleteIconTransition.Reset();
        missionCompleteIconTransition.StartIntroTransition();
      }
      else if (missionCompleteIcon)
      {
        missionCompleteIcon.SetVisible(true);
      }
      // Re-checks the tag icon, which is hidden once the mission is marked completed.
      UpdateTaggedMissionIcon();
    }
  }

  private void UpdateName()
  {
    string missionName = currentMission.ReplaceWildcardsInName(currentMission.GetName());
    missionDescriptionText.SetVisible(true);
    missionDescriptionText.Text = missionName;
  }

  private void UpdateIcon()
  {
    Icon.SetVisible(true);
    Icon.ObjectSize = Vector2.zero;

    // If no skin id or skin is found, the icon stays visible with its previous material.
    string iconId = MissionIconFactory.GetSkinId(currentMission.iconType);
    if (!string.IsNullOrEmpty(iconId))
    {
      GUI3DSkin skin = GUI3DGlobalParameters.Instance.GetSkin("Mission_Icons", iconId);
      if (skin != null)
      {
        Icon.RefreshMaterial((GUI3DSkinType) skin.id);
      }
    }

    if (IconBackground)
    {
      IconBackground.SetVisible(true);
      IconBackground.ObjectSize = Vector2.zero;

      // Any difficulty other than Easy, Normal or Hard gets the nightmare background.
      if (currentMission.difficulty == (int) MissionDifficulty.Easy)
      {
        IconBackground.RefreshMaterial((GUI3DSkinType)GUI3DGlobalParameters.Instance.GetSkin("Mission_Icons", ICON_BACKGROUND_EASY_SKIN).id);
      }
      else if (currentMission.difficulty == (int) MissionDifficulty.Normal)
      {
        IconBackground.RefreshMaterial((GUI3DSkinType)GUI3DGlobalParameters.Instance.GetSkin("Mission_Icons", ICON_BACKGROUND_NORMAL_SKIN).id);
      }
      else if (currentMission.difficulty == (int) MissionDifficulty.Hard)
      {
        IconBackground.RefreshMaterial((GUI3DSkinType)GUI3DGlobalParameters.Instance.GetSkin("Mission_Icons", ICON_BACKGROUND_HARD_SKIN).id);
      }
      else
      {
        IconBackground.RefreshMaterial((GUI3DSkinType)GUI3DGlobalParameters.Instance.GetSkin("Mission_Icons", ICON_BACKGROUND_HARD_NIGHTMARE).id);
      }
    }
  }

  /// <summary>
  /// Does nothing when no tag icon is assigned. Otherwise it shows the icon only for a mission that
  /// has a tag and is not completed.
  /// </summary>
  private void UpdateTaggedMissionIcon()
  {
    if (taggedMissionIcon != null)
    {
      if (currentMission != null && currentMission.HasTag() && !currentMission.completed)
      {
        taggedMissionIcon.SetVisible(true);
      }
      else
      {
        taggedMissionIcon.SetVisible(false);
      }
    }
  }
}
