/*
 * One playing of a sound, as the SoundManager hands it out: the caller keeps it to fade, stop or
 * bend the sound later. The channel holds one of the manager's voices (an AudioSource) until the
 * sound ends, is stopped, fades out or has its voice taken by a more important sound; from then on
 * it is spent, and everything asked of it does nothing, so a caller may keep it for as long as it
 * likes.
 *
 * Fades run on the real clock (unscaled simulated time), so music fades on while the game is
 * paused; a channel paused with the effects holds its fade where it is. A fade-out stops the sound
 * when it is done and then runs its callback; starting another fade drops the callback of the
 * running one. The end callback (music) runs once, when the sound reaches the end time of its list
 * entry or its clip stops, whichever comes first.
 */
using UnityEngine;

public class SoundChannel
{
	readonly SoundManager manager;
	readonly SoundList.SoundProp prop;
	readonly bool music;
	readonly bool pausable;
	AudioSource source;
	Transform follow;
	bool following;

	float fade = 1f;
	float fadeFrom;
	float fadeTo;
	float fadeLength;
	float fadeElapsed;
	bool fading;
	bool fadingOut;
	SoundManagerCallback onFadeDone;

	SoundManagerCallback onEnd;
	bool endReached;
	bool paused;

	internal SoundChannel(SoundManager manager, SoundList.SoundProp prop, AudioSource source, bool music, bool pausable)
	{
		this.manager = manager;
		this.prop = prop;
		this.source = source;
		this.music = music;
		this.pausable = pausable;
	}

	/// <summary>
	/// The pitch of the sound; 1 plays it as recorded.
	/// </summary>
	public float Pitch
	{
		get
		{
			return source != null ? source.pitch : 1f;
		}
		set
		{
			if (source != null)
			{
				source.pitch = value;
			}
		}
	}

	/// <summary>
	/// The playing position in seconds; 0 once the channel is spent.
	/// </summary>
	public float Time
	{
		get
		{
			return source != null ? source.time : 0f;
		}
	}

	/// <summary>
	/// Starts the sound from silence and brings it up to its full volume over time seconds. A
	/// running fade-out is called off, and its callback with it.
	/// </summary>
	public void FadeIn(float time)
	{
		if (source == null)
		{
			return;
		}

		fadingOut = false;
		onFadeDone = null;
		StartFade(0f, 1f, time);
	}

	public void FadeOut(float time)
	{
		FadeOut(time, null);
	}

	/// <summary>
	/// Brings the sound down to silence over time seconds, stops it and then runs callback. A
	/// sound that is fading out no longer counts as the music that plays, and its end callback is
	/// dropped.
	/// </summary>
	public void FadeOut(float time, SoundManagerCallback callback)
	{
		if (source == null)
		{
			return;
		}

		fadingOut = true;
		onFadeDone = callback;
		onEnd = null;
		StartFade(fade, 0f, time);
		if (!fading)
		{
			FinishFadeOut();
		}
	}

	/// <summary>
	/// Stops the sound at once. No callback runs.
	/// </summary>
	public void Stop()
	{
		if (source != null)
		{
			manager.ReleaseChannel(this);
		}
	}

	// ---- for the SoundManager ----

	internal SoundList.SoundProp Prop
	{
		get { return prop; }
	}

	internal AudioSource Source
	{
		get { return source; }
	}

	internal bool IsMusic
	{
		get { return music; }
	}

	internal bool IsPausable
	{
		get { return pausable; }
	}

	internal bool IsFadingOut
	{
		get { return fadingOut; }
	}

	/// <summary>
	/// True while the sound holds its voice and plays (or is paused with the effects).
	/// </summary>
	internal bool IsPlaying
	{
		get { return source != null && (paused || source.isPlaying); }
	}

	/// <summary>
	/// True once the music went past the end time of its list entry: its tail may still ring.
	/// </summary>
	internal bool EndReached
	{
		get { return endReached; }
	}

	internal void SetEndCallback(SoundManagerCallback callback)
	{
		onEnd = callback;
	}

	/// <summary>
	/// Places the sound: it follows target when one is given, else it stays where it was put.
	/// </summary>
	internal void Follow(Transform target)
	{
		follow = target;
		following = target != null;
		UpdatePosition();
	}

	internal void Pause()
	{
		if (source != null && !paused && source.isPlaying)
		{
			source.Pause();
			paused = true;
		}
	}

	internal void Resume()
	{
		if (source != null && paused)
		{
			paused = false;
			source.Play();
		}
	}

	/// <summary>
	/// Called by the manager when the voice goes back to it or to another sound.
	/// </summary>
	internal void Detach()
	{
		source = null;
		follow = null;
		following = false;
		onFadeDone = null;
		onEnd = null;
	}

	internal void ApplyVolume()
	{
		if (source != null)
		{
			source.volume = prop.volume * (music ? manager.MusicVolume : manager.FxVolume) * fade;
		}
	}

	/// <summary>
	/// One frame: moves the sound with its target, runs the fade, and finds the end of the sound.
	/// Callbacks run last, when the channel is already in its new state.
	/// </summary>
	internal void Tick(float dt)
	{
		if (source == null || paused)
		{
			return;
		}

		if (following)
		{
			if (follow == null)
			{
				// The object the sound belonged to is gone: a loop would ring on forever.
				following = false;
				if (source.loop)
				{
					Stop();
					return;
				}
			}
			UpdatePosition();
		}

		if (fading)
		{
			fadeElapsed += dt;
			float t = fadeLength > 0f ? Mathf.Clamp01(fadeElapsed / fadeLength) : 1f;
			fade = Mathf.Lerp(fadeFrom, fadeTo, t);
			if (t >= 1f)
			{
				fading = false;
				if (fadingOut)
				{
					FinishFadeOut();
					return;
				}
			}
		}
		ApplyVolume();

		if (!endReached && prop.endTime > 0f && source.time >= prop.endTime)
		{
			ReachEnd();
			if (source == null)
			{
				return;
			}
		}

		if (!source.isPlaying)
		{
			SoundManagerCallback callback = endReached ? null : onEnd;
			endReached = true;
			onEnd = null;
			manager.ReleaseChannel(this);
			if (callback != null)
			{
				callback();
			}
		}
	}

	void ReachEnd()
	{
		endReached = true;
		SoundManagerCallback callback = onEnd;
		onEnd = null;
		if (callback != null)
		{
			callback();
		}
	}

	void StartFade(float from, float to, float time)
	{
		fadeFrom = from;
		fadeTo = to;
		fadeLength = time;
		fadeElapsed = 0f;
		fade = from;
		fading = time > 0f;
		if (!fading)
		{
			fade = to;
		}
		ApplyVolume();
	}

	void FinishFadeOut()
	{
		SoundManagerCallback callback = onFadeDone;
		onFadeDone = null;
		manager.ReleaseChannel(this);
		if (callback != null)
		{
			callback();
		}
	}

	void UpdatePosition()
	{
		if (follow != null && source != null)
		{
			source.transform.position = follow.position;
		}
	}
}
