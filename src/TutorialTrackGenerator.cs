/*
 * The track of the tutorial: the tutorial segments in their stored order, once. The track manager
 * reports the end of the tutorial through OnTutorialFinish when the rider leaves the last
 * tutorial chunk, or at once when the tutorial is skipped; the tutorial plays at the TutorialHud
 * state, and the run goes on at Hud.
 */
using UnityEngine;

public class TutorialTrackGenerator : TrackGenerator
{
	public const string TUTORIAL_SEGMENTS = "Tutorial";

	private static TutorialTrackGenerator instance;

	public event System.Action OnTutorialFinish;

	private int nextSegmentIndex;
	private bool skipped;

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
