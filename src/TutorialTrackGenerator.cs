/*
 * The track of the tutorial: the tutorial segments in their stored order, once. The track manager
 * reports the end of the tutorial through OnTutorialFinish when the rider leaves the last
 * tutorial chunk, or at once when the tutorial is skipped; the tutorial plays at the TutorialHud
 * state, and the run goes on at Hud. Its steps are the tutorial missions
 * (MissionsManager.missionsTutorial): once the rider is on a tutorial chunk, the first one still
 * to do shows, with its picture and the button to press, until the rider does it.
 */
using UnityEngine;

public class TutorialTrackGenerator : TrackGenerator
{
	public const string TUTORIAL_SEGMENTS = "Tutorial";

	private static TutorialTrackGenerator instance;

	public event System.Action OnTutorialFinish;

	private int nextSegmentIndex;
	private bool skipped;
	// The step shown, and its progress when its lesson (picture and button) showed; -1 once gone.
	private Mission step;
	private int lessonCount = -1;

	public static TutorialTrackGenerator Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (TutorialTrackGenerator)FindObjectOfType(typeof(TutorialTrackGenerator));
			}
			return instance;
		}
	}

	public void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public override void Reset()
	{
		base.Reset();
		nextSegmentIndex = 0;
		skipped = false;
		step = null;
	}

	/// <summary>
	/// Shows the step the rider has reached, follows its progress from what the rider does (the
	/// lesson goes once the rider has done it), and hides it when it is done.
	/// </summary>
	public void Update()
	{
		TrackManager track = MonoBehaviorSingleton<TrackManager>.Instance;
		if (!track.TutorialActive || track.PlayerChunk == null || track.PlayerChunk.generator != this || !MonoBehaviorSingleton<MissionsManager>.IsAvailable())
		{
			return;
		}
		TutorialProgressGUI progress = MonoBehaviorSingletonGUI3D<TutorialProgressGUI>.Instance;
		if (step == null)
		{
			ShowNextStep(progress);
			return;
		}
		int count = step.GetProgressRealTime();
		progress.UpdateProgress(count, step.ParameterAmount);
		if (lessonCount >= 0 && count > lessonCount)
		{
			lessonCount = -1;
			MonoBehaviorSingletonGUI3D<TutorialReaperGUI>.Instance.Hide();
			MonoBehaviorSingletonGUI3D<TutorialButtonsGUI>.Instance.Hide();
		}
		if (count >= step.ParameterAmount)
		{
			progress.Hide();
			step = null;
		}
	}

	/// <summary>
	/// The first tutorial mission that is active and not done yet, with its title, icon, progress,
	/// picture and button (the right one jumps, the left one brakes; the slalom brakes while tilting).
	/// </summary>
	private void ShowNextStep(TutorialProgressGUI progress)
	{
		Mission[] steps = MonoBehaviorSingleton<MissionsManager>.Instance.missionsTutorial;
		for (int i = 0; i < steps.Length && step == null; i++)
		{
			if (steps[i].missionActive && steps[i].GetProgressRealTime() < steps[i].ParameterAmount)
			{
				step = steps[i];
				string description = step.ReplaceWildcardsInName(step.GetName());
				progress.ShowTitle("Step " + (i + 1));
				progress.UpdateIcon(step.iconType);
				progress.ShowProgressInteger(description, step.GetProgressRealTime(), step.ParameterAmount);
				TutorialButtonsGUI buttons = MonoBehaviorSingletonGUI3D<TutorialButtonsGUI>.Instance;
				TutorialStepImage image;
				switch (step is MissionInGame ? ((MissionInGame)step).missionType : MissionType.Jump)
				{
				case MissionType.Jump:
					image = TutorialStepImage.Tap;
					buttons.ShowRight("Tap");
					break;
				case MissionType.DoubleJump:
					image = TutorialStepImage.RepeatTap;
					buttons.ShowRight("Tap twice");
					break;
				case MissionType.Stomp:
					image = TutorialStepImage.IdleTap;
					buttons.ShowLeft("Tap in the air");
					break;
				case MissionType.Slalom:
					image = TutorialStepImage.IdleShake;
					buttons.ShowLeft("Hold and tilt");
					break;
				default:
					image = TutorialStepImage.IdleShake;
					buttons.Hide();
					break;
				}
				MonoBehaviorSingletonGUI3D<TutorialReaperGUI>.Instance.Show(description, image);
				lessonCount = step.GetProgressRealTime();
			}
		}
	}

	public override bool IsFinished()
	{
		if (skipped)
		{
			return true;
		}
		Segment[] segments = LoadSegments(TUTORIAL_SEGMENTS, LocationType.FrozenLane);
		return nextSegmentIndex >= segments.Length && (currentSegment == null || currentChunkIndex >= currentSegment.chunks.Length);
	}

	protected override Segment SelectNextSegment(float absoluteDistance)
	{
		if (skipped)
		{
			return null;
		}
		Segment[] segments = LoadSegments(TUTORIAL_SEGMENTS, LocationType.FrozenLane);
		if (nextSegmentIndex >= segments.Length)
		{
			return null;
		}
		return segments[nextSegmentIndex++];
	}

	/// <summary>
	/// Shows the in-game HUD the tutorial plays under.
	/// </summary>
	public void ActivateGUI()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoTutorialHud", false);
	}

	/// <summary>
	/// Ends the tutorial now: no more tutorial chunks, and the track manager continues with the
	/// normal track.
	/// </summary>
	public void SkipTutorial()
	{
		skipped = true;
		currentSegment = null;
		MonoBehaviorSingleton<TrackManager>.Instance.FinishTutorial(true);
	}

	/// <summary>
	/// Called once by the track manager when the tutorial is over.
	/// </summary>
	public void NotifyFinished()
	{
		if (MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.ActiveGUI == "TutorialHud")
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoHud", false);
		}
		// Done once: a run started again from here goes without it.
		LevelStartPreferences.ResetStartTutorialFlag();
		if (OnTutorialFinish != null)
		{
			OnTutorialFinish();
		}
	}
}
