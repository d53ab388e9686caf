/*
 * Runs a skippable opening cutscene before play. Initialize asks the game mode whether to show it
 * and, if so, StartIntroduction enables the intro set, queues the player, camera and reaper
 * animations, hides the avatar and swaps fog and sounds. While the cutscene is active, Update
 * pushes the timeScale field into Time.timeScale and watches for the skip input.
 * FinishIntroduction fades the screen to white, and OnFadeOut then hands control to the HUD or
 * tutorial, shows the avatar again and resets the game logic before fading back in. The
 * introductionActive flag gates every step, so once OnFadeOut clears it the other entry points do
 * nothing.
 */
using UnityEngine;


public class IntroductionManager : MonoBehaviorSingleton<IntroductionManager>
{
	public Camera introCamera;
	public GameObject playerContainer;
	public GameObject grimmyContainer;
	public OuthouseDestruction outhouse;
	public Transform introductionContainer;
	
	/// <summary>
	/// Set by the first FinishIntroduction call, so a second call skips the fade and finishes at
	/// once.
	/// </summary>
	private bool skipped = false;
	private bool introductionActive = true;
	/// <summary>
	/// Copied into Time.timeScale every frame while the cutscene runs, so changing this field
	/// changes the game speed during the intro.
	/// </summary>
	public float timeScale = 1.0f;
	
	protected override void Initialize()
	{
		// The intro set starts hidden and is only shown again by StartIntroduction.
		introductionContainer.gameObject.SetActive(false);
		introductionActive = GameModeManager.ShowIntroduction();
		
		if(IsIntroductionActive())
		{
			StartIntroduction(true);	
		}
	}
	
	public bool IsIntroductionActive()
	{
		return introductionActive;
	}
	
	public bool IsSkipped()
	{
		return skipped;
	}
	
	public void StartIntroduction(bool hud)
	{
		introductionContainer.gameObject.SetActive(true);
		// The hud flag only decides whether the intro HUD transition runs; the rest of the setup
		// always happens.
		GetComponent<Animation>().Play("Introduction_TimeScale");
		
		if(hud)
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoIntroHud", false);
		}
		
		// Removes the IntroductionContainer component before the queued animations start, so it
		// cannot act on this run.
		if(introductionContainer && introductionContainer.GetComponent<IntroductionContainer>())
		{
			Destroy(introductionContainer.GetComponent<IntroductionContainer>());
		}
		
		if(playerContainer)
		{
			// PlayQueued chains the clips, so each group plays its shots in the listed order.
			playerContainer.animation.PlayQueued("Intro_Player_Fall");
			playerContainer.animation.PlayQueued("Intro_Player_Fall_Closeup");
			playerContainer.animation.PlayQueued("Intro_Player_Fall_Outhouse");
			
			introCamera.animation.PlayQueued("Intro_Camera_Shot_1");
			introCamera.animation.PlayQueued("Intro_Camera_Shot_2");
			introCamera.animation.PlayQueued("Intro_Camera_Shot_3");
			
			grimmyContainer.animation.PlayQueued("Reaper_Fall");
			grimmyContainer.animation.PlayQueued("Reaper_Outhouse");
		}
		
		// Pushes the fog far plane out for the cutscene; Reset restores the normal fog settings.
		MonoBehaviorSingleton<FogShaderManager>.Instance.SetFogFar(2000.0f, 2100.0f);
		CharHelper.GetAvatar().gameObject.SetActive(false);
		MonoBehaviorSingleton<SoundManager>.Instance.StopFx (SndIdInGame.SND_SLIDING);
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx (SndIdInGame.SND_VEHICLE_BIRD_LOOP);
	}
	
	public void Update()
	{
		if(IsIntroductionActive())
		{
			// This overrides Time.timeScale on every frame until introductionActive is cleared in
			// OnFadeOut.
			Time.timeScale = timeScale;
			if(AvatarInput.IsSkipPressed())
			{
				FinishIntroduction();
			}
		}
	}
	
	public void Reset()
	{
		// The active state is read before the intro set is hidden so it can decide the HUD
		// argument below.
		bool addHud = IsIntroductionActive();
		introductionContainer.gameObject.SetActive(false);
		MonoBehaviorSingleton<FogShaderManager>.Instance.ResetFogSettings();
		
		if(IsIntroductionActive())
		{
			StartIntroduction(!addHud);
		} 
	}
	
	public void FinishIntroduction()
	{
		if(IsIntroductionActive())
		{
			// The fade colour is forced to white before either path, so both the fade out and the
			// later fade in use white.
			CameraFade.Instance.alphaColor = Color.white;
			
			// If skip is pressed again while the first fade is still running, the fade callback is
			// bypassed and the handover runs at once.
			if(skipped)
			{
				OnFadeOut();
			} else {
				skipped = true;
				CameraFade.Instance.FadeOut(0.3f, new FadeDone(OnFadeOut));
			}
		}
	}
	
	private void OnFadeOut()
	{
		bool isTutorial = MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive;

		if (isTutorial) 
		{
			((TutorialTrackGenerator)MonoBehaviorSingleton<TrackManager>.Instance.TutorialTrackGenerator).ActivateGUI();
		}
		else
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoHud", false);
		
		// Cleared before the avatar returns, so Update stops overriding Time.timeScale and skip
		// input is ignored from here on.
		introductionActive = false;
		
		CharHelper.GetAvatar().gameObject.SetActive(true);
		introCamera.gameObject.SetActive(false);
		
		if(isTutorial)
		{
			LevelStartPreferences.SelectTutorial();
		}
		
		MonoBehaviorSingleton<SurfaceLightingManager>.Instance.LoadSelectedQualityShaders();
		// The game logic is reset only after the avatar is re-enabled and the quality shaders are
		// loaded.
		MonoBehaviorSingleton<GameLogic>.Instance.Reset(false);

		if (outhouse)
			outhouse.Reset();
        
		// Fades back in from the white screen that FinishIntroduction faded to.
		CameraFade.Instance.FadeIn(0.3f);
	}
	
	public void PlayGrimmyBeat()
	{
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_REAPER_CLOSE);
	}
	
	public void StopGrimmyBeat()
	{
		MonoBehaviorSingleton<SoundManager>.Instance.StopFx(SndIdInGame.SND_REAPER_CLOSE);
	}
	
	public void SetupIntroductionPlacement()
	{
		if(IsIntroductionActive())
		{
			IntroductionTrackGenerator trackGenerator = MonoBehaviorSingleton<TrackManager>.Instance.IntroductionTrackGenerator as IntroductionTrackGenerator;
			// The intro container is lined up with the first chunk of the intro segment, and the
			// avatar is placed at the middle of that chunk's last waypoint.
			Segment lastSegment = trackGenerator.GetIntroSegment();
			TrackChunkBehavior lastTrackChunk = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetFirstChunkBehaviorBelongToSegment(lastSegment);
			
			introductionContainer.transform.position = lastTrackChunk.transform.position;
			introductionContainer.transform.rotation = lastTrackChunk.transform.rotation;
			
			Vector3 position = lastTrackChunk.chunk.waypoints[lastTrackChunk.chunk.waypoints.Length-1].positionMiddle;
			CharHelper.GetAvatar().trans.position = position;
		}
	}

	public void AddNextChunk()
	{
		// assume the first chuncks are loaded, we can increment the count.
		MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.AddChunk();
	}
}
