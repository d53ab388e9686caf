/*
 * Plays the game's sounds: effects placed in the world or heard everywhere, interface sounds, and
 * music. The sounds come from the sound lists of the scene (SoundListMenu, SoundListInGame,
 * SoundListCredits), which add themselves while enabled. A call with an id enum plays from the list
 * of that enum (SndIdInGame from SoundListInGame, and so on); a call with a plain number (the music)
 * plays from the list enabled last that holds it. A sound whose list is not enabled stays silent.
 *
 * Effects share a fixed number of voices; when all are busy, a new effect takes the voice of a
 * playing one of lower or equal priority (the lowest and oldest first, never a loop), or stays
 * silent. Music and interface sounds always get a voice. One music plays at a time: starting
 * another stops the one that plays, unless it is fading out or already past its end. PauseAllFx
 * holds the effects that play (not the music, not the interface) until ResumeAllFx; effects started
 * in between play.
 *
 * The music and effects volumes (0 to 1) are settings kept in the player prefs. The manager is made
 * on first use in each scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviorSingletonCreate<SoundManager>
{
	const string KEY_MUSIC_VOLUME = "MusicVolume";
	const string KEY_FX_VOLUME = "FxVolume";

	/// <summary>
	/// The voices beyond which an effect has to take the voice of another one.
	/// </summary>
	const int MAX_VOICES = 24;

	float musicVolume = 1f;
	float fxVolume = 1f;

	readonly List<SoundList> soundLists = new List<SoundList>();
	readonly Dictionary<Type, string> listNames = new Dictionary<Type, string>();

	readonly List<SoundChannel> channels = new List<SoundChannel>();
	readonly List<AudioSource> idleVoices = new List<AudioSource>();
	int voiceCount;
	SoundChannel currentMusic;

	readonly List<SMAudioSource> audioSources = new List<SMAudioSource>();
	readonly List<AudioSource> pausedAudioSources = new List<AudioSource>();

	float lastRealTime;

	protected override void Initialize()
	{
		musicVolume = Mathf.Clamp01(PlayerPrefsWrapper.GetFloat(KEY_MUSIC_VOLUME, 1f));
		fxVolume = Mathf.Clamp01(PlayerPrefsWrapper.GetFloat(KEY_FX_VOLUME, 1f));
		lastRealTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// The voices go with the manager's object; the channels that callers still hold are spent.
	/// </summary>
	protected override void Destroy()
	{
		for (int i = 0; i < channels.Count; i++)
		{
			channels[i].Detach();
		}
		channels.Clear();
		idleVoices.Clear();
		soundLists.Clear();
		audioSources.Clear();
		pausedAudioSources.Clear();
		currentMusic = null;
	}

	#region Volumes
	/// <summary>
	/// The volume of the music, 0 to 1, kept in the player prefs.
	/// </summary>
	public float MusicVolume
	{
		get
		{
			return musicVolume;
		}
		set
		{
			float volume = Mathf.Clamp01(value);
			if (volume != musicVolume)
			{
				musicVolume = volume;
				PlayerPrefsWrapper.SetFloat(KEY_MUSIC_VOLUME, musicVolume);
				ApplyVolumes();
			}
		}
	}

	/// <summary>
	/// The volume of the effects and interface sounds, 0 to 1, kept in the player prefs.
	/// </summary>
	public float FxVolume
	{
		get
		{
			return fxVolume;
		}
		set
		{
			float volume = Mathf.Clamp01(value);
			if (volume != fxVolume)
			{
				fxVolume = volume;
				PlayerPrefsWrapper.SetFloat(KEY_FX_VOLUME, fxVolume);
				ApplyVolumes();
			}
		}
	}

	void ApplyVolumes()
	{
		for (int i = 0; i < channels.Count; i++)
		{
			channels[i].ApplyVolume();
		}
		for (int i = 0; i < audioSources.Count; i++)
		{
			if (audioSources[i] != null)
			{
				audioSources[i].ApplyVolume();
			}
		}
	}
	#endregion

	#region Sound lists
	/// <summary>
	/// True while a sound list of that class name (e.g. "SoundListInGame") is enabled.
	/// </summary>
	public bool IsSoundListActive(string listName)
	{
		for (int i = 0; i < soundLists.Count; i++)
		{
			if (soundLists[i] != null && soundLists[i].GetType().Name == listName)
			{
				return true;
			}
		}
		return false;
	}

	internal void AddSoundList(SoundList list)
	{
		soundLists.Remove(list);
		soundLists.Add(list);
	}

	internal void RemoveSoundList(SoundList list)
	{
		soundLists.Remove(list);
	}

	/// <summary>
	/// The sound of that number in the list enabled last that holds it.
	/// </summary>
	internal SoundList.SoundProp FindSoundProp(int sndId)
	{
		for (int i = soundLists.Count - 1; i >= 0; i--)
		{
			if (soundLists[i] != null)
			{
				SoundList.SoundProp prop = soundLists[i].GetSoundProp(sndId);
				if (prop != null)
				{
					return prop;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The sound of an id enum value, from the list named after the enum: SndIdXxx is held by
	/// SoundListXxx.
	/// </summary>
	SoundList.SoundProp FindSoundProp<T>(T sndId)
	{
		string listName;
		if (!listNames.TryGetValue(typeof(T), out listName))
		{
			string idName = typeof(T).Name;
			listName = "SoundList" + (idName.StartsWith("SndId") ? idName.Substring("SndId".Length) : idName);
			listNames[typeof(T)] = listName;
		}

		int id = Convert.ToInt32(sndId);
		for (int i = soundLists.Count - 1; i >= 0; i--)
		{
			if (soundLists[i] != null && soundLists[i].GetType().Name == listName)
			{
				return soundLists[i].GetSoundProp(id);
			}
		}
		return null;
	}
	#endregion

	#region Effects
	/// <summary>
	/// Plays an effect heard the same everywhere. Returns its channel, or null when it stays
	/// silent.
	/// </summary>
	public SoundChannel PlayFx<T>(T sndId)
	{
		return Play(FindSoundProp(sndId), false, true, null, false, Vector3.zero);
	}

	/// <summary>
	/// Plays an effect that moves with target.
	/// </summary>
	public SoundChannel PlayFx<T>(T sndId, Transform target)
	{
		return Play(FindSoundProp(sndId), false, true, target, target != null, target != null ? target.position : Vector3.zero);
	}

	/// <summary>
	/// Plays an effect at a point of the world.
	/// </summary>
	public SoundChannel PlayFx<T>(T sndId, Vector3 position)
	{
		return Play(FindSoundProp(sndId), false, true, null, true, position);
	}

	/// <summary>
	/// Plays one of the effects, picked at random.
	/// </summary>
	public SoundChannel PlayRandomFx<T>(params T[] sndIds)
	{
		if (sndIds == null || sndIds.Length == 0)
		{
			return null;
		}
		return PlayFx(sndIds[UnityEngine.Random.Range(0, sndIds.Length)]);
	}

	/// <summary>
	/// Plays one of the effects, picked at random, at a point of the world.
	/// </summary>
	public SoundChannel PlayRandomFx<T>(T[] sndIds, Vector3 position)
	{
		if (sndIds == null || sndIds.Length == 0)
		{
			return null;
		}
		return PlayFx(sndIds[UnityEngine.Random.Range(0, sndIds.Length)], position);
	}

	/// <summary>
	/// Plays an interface sound: heard everywhere, and not held by PauseAllFx.
	/// </summary>
	public SoundChannel PlayGui<T>(T sndId)
	{
		return Play(FindSoundProp(sndId), false, false, null, false, Vector3.zero);
	}

	/// <summary>
	/// Stops every playing of that sound.
	/// </summary>
	public void StopFx<T>(T sndId)
	{
		SoundList.SoundProp prop = FindSoundProp(sndId);
		if (prop == null)
		{
			return;
		}

		SoundChannel[] playing = channels.ToArray();
		for (int i = 0; i < playing.Length; i++)
		{
			if (playing[i].Prop == prop)
			{
				ReleaseChannel(playing[i]);
			}
		}
	}

	public bool IsPlayingFx<T>(T sndId)
	{
		SoundList.SoundProp prop = FindSoundProp(sndId);
		if (prop == null)
		{
			return false;
		}

		for (int i = 0; i < channels.Count; i++)
		{
			if (channels[i].Prop == prop && channels[i].IsPlaying)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Holds every effect that plays, including the scene's SMAudioSources, until ResumeAllFx.
	/// </summary>
	public void PauseAllFx()
	{
		for (int i = 0; i < channels.Count; i++)
		{
			if (channels[i].IsPausable)
			{
				channels[i].Pause();
			}
		}

		for (int i = 0; i < audioSources.Count; i++)
		{
			AudioSource source = audioSources[i] != null ? audioSources[i].audio : null;
			if (source != null && source.isPlaying && !pausedAudioSources.Contains(source))
			{
				source.Pause();
				pausedAudioSources.Add(source);
			}
		}
	}

	public void ResumeAllFx()
	{
		for (int i = 0; i < channels.Count; i++)
		{
			channels[i].Resume();
		}

		for (int i = 0; i < pausedAudioSources.Count; i++)
		{
			AudioSource source = pausedAudioSources[i];
			if (source != null && source.isActiveAndEnabled)
			{
				source.Play();
			}
		}
		pausedAudioSources.Clear();
	}

	internal void AddAudioSource(SMAudioSource source)
	{
		if (!audioSources.Contains(source))
		{
			audioSources.Add(source);
		}
	}

	internal void RemoveAudioSource(SMAudioSource source)
	{
		audioSources.Remove(source);
		if (source.audio != null)
		{
			pausedAudioSources.Remove(source.audio);
		}
	}
	#endregion

	#region Music
	/// <summary>
	/// Plays the music introId once, then loopId over and over. An intro that loops by itself
	/// never gives way to the loop. A loopId of 0 (or less) means no loop part: PlayMusic(id, 0),
	/// which means "from the start", lands here too, since a literal 0 binds to int.
	/// </summary>
	public SoundChannel PlayMusic(int introId, int loopId)
	{
		SoundChannel intro = PlayMusic(introId, 0f, null);
		if (intro != null && loopId > 0)
		{
			intro.SetEndCallback(delegate
			{
				SoundChannel loop = PlayMusic(loopId, 0f, null);
				if (loop != null)
				{
					loop.Source.loop = true;
				}
			});
		}
		return intro;
	}

	/// <summary>
	/// Plays a music from startTime seconds into it; onEnd runs when it reaches the end time of
	/// its list entry (or its clip ends), so the next music can start there.
	/// </summary>
	public SoundChannel PlayMusic(int sndId, float startTime, SoundManagerCallback onEnd)
	{
		SoundList.SoundProp prop = FindSoundProp(sndId);
		if (prop == null)
		{
			return null;
		}

		// The music that plays gives way, unless it is on its way out already.
		SoundChannel[] playing = channels.ToArray();
		for (int i = 0; i < playing.Length; i++)
		{
			if (playing[i].IsMusic && !playing[i].IsFadingOut && !playing[i].EndReached)
			{
				ReleaseChannel(playing[i]);
			}
		}

		SoundChannel channel = Play(prop, true, false, null, false, Vector3.zero);
		if (channel != null)
		{
			if (startTime > 0f && startTime < channel.Source.clip.length)
			{
				channel.Source.time = startTime;
			}
			channel.SetEndCallback(onEnd);
			currentMusic = channel;
		}
		return channel;
	}

	/// <summary>
	/// Fades every music out over time seconds.
	/// </summary>
	public void FadeOutMusic(float time)
	{
		SoundChannel[] playing = channels.ToArray();
		for (int i = 0; i < playing.Length; i++)
		{
			if (playing[i].IsMusic && !playing[i].IsFadingOut)
			{
				playing[i].FadeOut(time);
			}
		}
		currentMusic = null;
	}

	/// <summary>
	/// Stops every music at once. No callback runs.
	/// </summary>
	public void StopMusic()
	{
		SoundChannel[] playing = channels.ToArray();
		for (int i = 0; i < playing.Length; i++)
		{
			if (playing[i].IsMusic)
			{
				ReleaseChannel(playing[i]);
			}
		}
		currentMusic = null;
	}

	/// <summary>
	/// True while a music plays that is not fading out.
	/// </summary>
	public bool IsPlayingMusic()
	{
		for (int i = 0; i < channels.Count; i++)
		{
			if (channels[i].IsMusic && !channels[i].IsFadingOut && channels[i].IsPlaying)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The channel of the music started last, while it plays and is not fading out; else null.
	/// </summary>
	public SoundChannel GetPlayingChannelMusic()
	{
		if (currentMusic != null && currentMusic.IsPlaying && !currentMusic.IsFadingOut)
		{
			return currentMusic;
		}
		return null;
	}
	#endregion

	#region Voices
	SoundChannel Play(SoundList.SoundProp prop, bool music, bool pausable, Transform target, bool placed, Vector3 position)
	{
		if (prop == null)
		{
			return null;
		}

		AudioClip clip = prop.Clip;
		if (clip == null)
		{
			return null;
		}

		AudioSource voice = null;
		if (prop.type == SndType.SND_FX_OFTEN)
		{
			// An often-played effect does not stack: it starts again in the voice it holds.
			for (int i = 0; i < channels.Count; i++)
			{
				if (channels[i].Prop == prop)
				{
					voice = channels[i].Source;
					ReleaseChannel(channels[i]);
					idleVoices.Remove(voice);
					break;
				}
			}
		}

		if (voice == null)
		{
			voice = TakeVoice(prop, music || !pausable);
		}
		if (voice == null)
		{
			return null;
		}

		voice.clip = clip;
		voice.loop = prop.loop;
		voice.pitch = 1f;
		voice.minDistance = prop.minDistance;
		voice.maxDistance = prop.maxDistance;
		voice.rolloffMode = AudioRolloffMode.Linear;
		voice.panLevel = placed ? 1f : 0f;
		voice.transform.position = placed ? position : transform.position;

		SoundChannel channel = new SoundChannel(this, prop, voice, music, pausable && !music);
		channels.Add(channel);
		channel.Follow(target);
		channel.ApplyVolume();
		voice.Play();
		return channel;
	}

	/// <summary>
	/// A free voice; a new one while effects have voices to spare; else, for an effect, the voice of
	/// a playing effect that gives way. Music and interface sounds always get a new voice.
	/// </summary>
	AudioSource TakeVoice(SoundList.SoundProp prop, bool alwaysHeard)
	{
		if (idleVoices.Count > 0)
		{
			AudioSource idle = idleVoices[idleVoices.Count - 1];
			idleVoices.RemoveAt(idleVoices.Count - 1);
			if (idle != null)
			{
				return idle;
			}
		}

		if (alwaysHeard || voiceCount < MAX_VOICES)
		{
			return NewVoice();
		}

		// Channels are kept in the order they started, so the first one found is the oldest.
		SoundChannel weakest = null;
		for (int i = 0; i < channels.Count; i++)
		{
			SoundChannel channel = channels[i];
			if (channel.IsPausable && !channel.Prop.loop && channel.Prop.priority <= prop.priority)
			{
				if (weakest == null || channel.Prop.priority < weakest.Prop.priority)
				{
					weakest = channel;
				}
			}
		}

		if (weakest == null)
		{
			return null;
		}

		AudioSource voice = weakest.Source;
		ReleaseChannel(weakest);
		idleVoices.Remove(voice);
		return voice;
	}

	AudioSource NewVoice()
	{
		GameObject go = new GameObject("SoundVoice" + voiceCount);
		go.transform.parent = transform;
		go.transform.position = transform.position;
		AudioSource voice = go.AddComponent<AudioSource>();
		voice.playOnAwake = false;
		voiceCount++;
		return voice;
	}

	/// <summary>
	/// Stops the channel's sound and gives its voice back.
	/// </summary>
	internal void ReleaseChannel(SoundChannel channel)
	{
		AudioSource voice = channel.Source;
		channels.Remove(channel);
		channel.Detach();
		if (currentMusic == channel)
		{
			currentMusic = null;
		}

		if (voice != null)
		{
			voice.Stop();
			voice.clip = null;
			idleVoices.Add(voice);
		}
	}
	#endregion

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = Mathf.Max(0f, now - lastRealTime);
		lastRealTime = now;

		SoundChannel[] playing = channels.ToArray();
		for (int i = 0; i < playing.Length; i++)
		{
			playing[i].Tick(dt);
		}

		for (int i = audioSources.Count - 1; i >= 0; i--)
		{
			if (audioSources[i] == null)
			{
				audioSources.RemoveAt(i);
			}
		}
	}
}
