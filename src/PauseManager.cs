/*
 * Pauses the game by freezing Time.timeScale and sound effects, and restores both on resume. The
 * pause state is kept in a static flag that Pause exposes.
 */
using UnityEngine;

/// <summary>
/// This class handles pausing and unpausing.
/// </summary>
public class PauseManager : MonoBehaviorSingleton<PauseManager>
{
	private static bool paused = false;
	public static bool Pause { get { return paused; } }
	
	protected override void Initialize()
	{
		paused = false;
	}
	
	/// <summary>
	/// Holds the time scale that was in use when the game paused, so resuming restores it.
	/// </summary>
	float timeScale = 1f;
	public void SetPause(bool pause)
	{
		MemoryUtils.DoGC();
		
		// The time scale is only saved on a real change of state, so a repeated pause does not
		// overwrite it with 0.
		if(pause && !paused)
		{
			timeScale = Time.timeScale;
			Time.timeScale = 0;
			MonoBehaviorSingleton<SoundManager>.Instance.PauseAllFx();
		}
		else if(!pause && paused)
		{
			Time.timeScale = timeScale;
			MonoBehaviorSingleton<SoundManager>.Instance.ResumeAllFx();
		}
		paused = pause;
	}

	public void ResumeWithCountDown()
	{
		MemoryUtils.DoGC();

		// Uses the countdown screen to resume when it exists, and unpauses at once otherwise.
		if (MonoBehaviorSingletonGUI3D<ResumeCountDownGUI>.Instance != null)
		{
			MonoBehaviorSingletonGUI3D<ResumeCountDownGUI>.Instance.ResumeGame();
		}
		else
		{
			SetPause(false);
		}
	}
}
