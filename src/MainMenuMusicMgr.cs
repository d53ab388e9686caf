using UnityEngine;

public class MainMenuMusicMgr : MonoBehaviorSingleton<MainMenuMusicMgr>
{
	// Normal music have 1 intro and 3 loops.
	// Each loop contains one or more different music
	static SndIdMenu[][] normalMusics = new SndIdMenu[][]
	{
		new SndIdMenu[1],
		new SndIdMenu []{ SndIdMenu.SND_MUSIC_MENU_B },
		new SndIdMenu[]{ SndIdMenu.SND_MUSIC_MENU_C1, SndIdMenu.SND_MUSIC_MENU_C2 },
		new SndIdMenu[]{ SndIdMenu.SND_MUSIC_MENU_D }
	};

	private SndIdMenu currentMusic = SndIdMenu.SND_NONE;
	private int currentMusicIndex = 0; // first loop is index 1, index 0 is reserved for intro	
	private bool fadingOut = false;
	
	//--------------------
	// Loop next
	void SwitchNext()
	{
		if (fadingOut)
			return;
		
		IncreaseMusicIndex();		
		currentMusic = GetRandomMusicId(currentMusicIndex);
		
		MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic(currentMusic.SndIdInt(), 0, SwitchNext);
	}
	
	// Note that this is NOT called when switching to a new game
	void Reset()
	{		
		currentMusic = SndIdMenu.SND_NONE;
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
		// If a game just start, play starting music
		if (currentMusic == SndIdMenu.SND_NONE || !MonoBehaviorSingleton<SoundManager>.Instance.IsPlayingMusic())
		{
			MonoBehaviorSingleton<SoundManager>.Instance.FadeOutMusic(0.5f);
			
			currentMusic = GetRandomMusicId(currentMusicIndex);
			
			MonoBehaviorSingleton<SoundManager>.Instance.PlayMusic(currentMusic.SndIdInt(), 0, SwitchNext);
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

	private static SndIdMenu GetRandomMusicId(int musicIndex)
	{		
		SndIdMenu musicId = SndIdMenu.SND_NONE;
		
		musicId = normalMusics[musicIndex][Random.Range(0, normalMusics[musicIndex].Length)];
		
		return musicId;
	}
	
	public void FadeOut(float time)
	{
		fadingOut = true;
		
		MonoBehaviorSingleton<SoundManager>.Instance.FadeOutMusic(time);
	}
}
