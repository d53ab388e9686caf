using UnityEngine;

public class InGameMusicMgr : MonoBehaviorSingleton<InGameMusicMgr>
{
	const float MUSIC_FADE_TIME = 1.0f;

	// Normal music have 1 intro and 3 loops.
	// Each loop contains one or more different music
	static SndIdInGame[][] normalMusics = new SndIdInGame[][]
	{
		new SndIdInGame[1],
		new SndIdInGame[]{ SndIdInGame.SND_MUSIC_NORMAL_B1 },
		new SndIdInGame[]{ SndIdInGame.SND_MUSIC_NORMAL_C1 },
		new SndIdInGame[]{ SndIdInGame.SND_MUSIC_NORMAL_D }
	};

	// Hell music have 1 intro and 3 loops.
	// Each loop contains one or more different music
	static SndIdInGame[][] hellMusics = new SndIdInGame[][]
	{ 
		new SndIdInGame[]{ SndIdInGame.SND_MUSIC_HELL_INTRO_A } ,
		new SndIdInGame[]{ SndIdInGame.SND_MUSIC_HELL_B },
		new SndIdInGame[]{ SndIdInGame.SND_MUSIC_HELL_C1, SndIdInGame.SND_MUSIC_HELL_C2 },
		new SndIdInGame[]{ SndIdInGame.SND_MUSIC_HELL_D1, SndIdInGame.SND_MUSIC_HELL_D2 }
	};
	
	public enum MusicMode 
	{
		None,
		Normal,
		Hell,
		Pause,
		EndGame,
	}
	
	private SndIdInGame currentMusic = SndIdInGame.SND_NONE;
	private int currentMusicIndex = 0; // first loop is index 1, index 0 is reserved for intro
	private MusicMode currentMode = MusicMode.None;
	private bool fadingOut = false;
	
	//--------------------
	// Loop next
	void SwitchNext()
	{
		if (fadingOut)
			return;
		
		if (currentMode != MusicMode.Normal && currentMode != MusicMode.Hell)
			return;
		
		IncreaseMusicIndex();
		
		currentMusic = GetRandomMusicId(currentMode, currentMusicIndex);
		
		MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic(currentMusic.SndIdInt(), 0, SwitchNext);
	}
	
	void SwitchToPauseLoop()
	{
		if (currentMode != MusicMode.EndGame)
			return;
		
		currentMusic = SndIdInGame.SND_MUSIC_PAUSE;
		MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic(currentMusic.SndIdInt(), 0);
	}
	
	// End of loop next
	//--------------------
	
	// Note that this is NOT called when switching to a new game
	public void Reset()
	{
		currentMode = MusicMode.None;
		currentMusic = SndIdInGame.SND_NONE;
		currentMusicIndex = 0;

		MonoBehaviorSingleton<SoundManager>.Instance.StopMusic();
	}
	
	public void Update()
	{
		if (fadingOut)
			return;

		UpdateMusicLoop();
	}

	void UpdateMusicLoop()
	{
		// These conditions should be called in exactly the same order as MainCharacter.FixedUpdateMatrix()
		if (PauseManager.Pause || MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive)
		{
			PlayPauseMusic();
		}
		else if (CharHelper.GetAvatar() && !CharHelper.GetAvatar().Alive && !CharHelper.GetAvatar().WillRespawn)
		{
			PlayEndGameMusic();
		}
		else
		{
			PlayMusic();
		}
	}
	
	void PlayPauseMusic()
	{
		if (currentMode != MusicMode.Pause)
		{
			currentMode = MusicMode.Pause;
			
			currentMusic = SndIdInGame.SND_MUSIC_PAUSE;
			MonoBehaviorSingleton<SoundManager>.Instance.FadeOutMusic(MUSIC_FADE_TIME);
			
			SoundChannel channel = MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic(currentMusic.SndIdInt(), 0);
			if (channel != null)
			{
				channel.FadeIn(MUSIC_FADE_TIME);
			}
		}
	}
	
	void PlayEndGameMusic()
	{
		if (currentMode != MusicMode.EndGame)
		{
			// If died, switch to End Game loop
			currentMode = MusicMode.EndGame;

			currentMusic = SndIdInGame.SND_MUSIC_ENDGAME;
			MonoBehaviorSingleton<SoundManager>.Instance.FadeOutMusic(MUSIC_FADE_TIME);

			SoundChannel channel = MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic(currentMusic.SndIdInt(), 0, SwitchToPauseLoop);
			if (channel != null)
			{
				channel.FadeIn(MUSIC_FADE_TIME);
			}
		}
	}
	
	void PlayMusic()
	{
		MusicMode newMode;
		if (MonoBehaviorSingleton<WeatherManager>.Instance.ActiveWeather != null)
		{
			newMode = MusicMode.Hell;
		}
		else
		{
			newMode = MusicMode.Normal;
		}
		
		// If a game just start, play starting music
		if (currentMusic == SndIdInGame.SND_NONE || !MonoBehaviorSingleton<SoundManager>.Instance.IsPlayingMusic())
		{
			MonoBehaviorSingleton<SoundManager>.Instance.FadeOutMusic(MUSIC_FADE_TIME);
			
			currentMode = newMode;
			currentMusic = GetRandomMusicId(currentMode, currentMusicIndex);
			
			MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic(currentMusic.SndIdInt(), 0, SwitchNext);
		}

		// Check if need to change to a different track (hell or not)
		if (currentMode != newMode)
		{
			// record the old music playtime
			float playTime = 0;
			if (currentMode == MusicMode.Normal || currentMode == MusicMode.Hell)
			{
				SoundChannel chan = MonoBehaviorSingleton<SoundManager>.Instance.GetPlayingChannelMusic();
				if (chan != null)
				{
					playTime = chan.Time;
				}
			}
			
			MonoBehaviorSingleton<SoundManager>.Instance.FadeOutMusic(MUSIC_FADE_TIME);
			
			// Fade in the next music				
			SndIdInGame musicId = GetRandomMusicId(newMode, currentMusicIndex);
			currentMusic = musicId;
			currentMode = newMode;
			
			SoundChannel channel = MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic(currentMusic.SndIdInt(), playTime, SwitchNext);
			if (channel != null)
			{
				channel.FadeIn(MUSIC_FADE_TIME);
			}			
		}
	}
	
	void IncreaseMusicIndex()
	{
		currentMusicIndex++;
		
		if (currentMusicIndex == normalMusics.Length)
		{
			// reached last track, loop back to track 1			
			currentMusicIndex = 1;
		}
	}

	private static SndIdInGame GetRandomMusicId(MusicMode mode, int musicIndex)
	{		
		SndIdInGame musicId = SndIdInGame.SND_NONE;
		
		if (mode == MusicMode.Normal)
		{
			musicId = normalMusics[musicIndex][Random.Range(0, normalMusics[musicIndex].Length)];
		}
		else if (mode == MusicMode.Hell)
		{
			musicId = hellMusics[musicIndex][Random.Range(0, hellMusics[musicIndex].Length)];
		}
		
		return musicId;
	}
	
	public void FadeOut(float time)
	{
		fadingOut = true;
		
		MonoBehaviorSingleton<SoundManager>.Instance.FadeOutMusic(time);
	}
}
