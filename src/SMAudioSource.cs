/*
 * An AudioSource placed on an object of the scene whose sound is one of the sound lists': the
 * subclass names the sound's number (getSndIdInt) and decides when to play it. Once the
 * SoundManager exists, the source takes the clip, loop and distances of that sound, follows the
 * effects volume, and is paused and resumed with the other effects. Until then (a level may enable
 * its objects before the manager is made) it is left as it is.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public abstract class SMAudioSource : MonoBehaviour
{
	SoundManager manager;
	bool configured;
	float soundVolume = 1f;

	protected virtual void OnEnable()
	{
		TakeSettings();
	}

	protected virtual void OnDisable()
	{
		if (manager != null)
		{
			manager.RemoveAudioSource(this);
		}
		manager = null;
		configured = false;
	}

	protected virtual void Update()
	{
		if (manager == null || !configured)
		{
			TakeSettings();
		}
	}

	/// <summary>
	/// The number of the sound in the active sound list.
	/// </summary>
	protected abstract int getSndIdInt();

	/// <summary>
	/// The sound's own volume times the effects volume.
	/// </summary>
	internal void ApplyVolume()
	{
		AudioSource source = audio;
		if (configured && manager != null && source != null)
		{
			source.volume = soundVolume * manager.FxVolume;
		}
	}

	void TakeSettings()
	{
		// Only a manager that is already there is used: none is made from here.
		if (!MonoBehaviorSingleton<SoundManager>.IsInitialized())
		{
			return;
		}

		if (manager == null)
		{
			manager = MonoBehaviorSingleton<SoundManager>.Instance;
			manager.AddAudioSource(this);
			configured = false;
		}

		SoundList.SoundProp prop = manager.FindSoundProp(getSndIdInt());
		AudioSource source = audio;
		if (prop == null || source == null)
		{
			return;
		}

		AudioClip clip = prop.Clip;
		if (clip != null)
		{
			source.clip = clip;
		}
		source.loop = prop.loop;
		source.minDistance = prop.minDistance;
		source.maxDistance = prop.maxDistance;
		source.rolloffMode = AudioRolloffMode.Linear;
		soundVolume = prop.volume;
		configured = true;
		ApplyVolume();
	}
}
