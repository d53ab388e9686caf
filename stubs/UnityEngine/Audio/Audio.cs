// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener): nothing sounds, but a
// source keeps its settings and plays in simulated time (Time.time): it is playing from Play until
// its clip's length has passed (at its pitch) unless it loops, and stops on Stop or Pause.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioClip : Object
	{
		/// <summary>Seconds; a placeholder clip lasts 1 s unless set.</summary>
		public float length { get; set; } = 1f;
		public int frequency { get; set; } = 44100;
		public int channels { get; set; } = 1;
		public int samples { get { return (int)(length * frequency); } }
		public bool isReadyToPlay { get { return true; } }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool playing, paused, seenActive;
		[NonSerialized] float startedAt;   // Time.time at which position `offset` was (or will be) reached
		[NonSerialized] float offset;      // clip position (s) at startedAt
		[NonSerialized] readonly List<float> oneShotsEnd = new List<float>();

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float panLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }

		float Length { get { return clip == null ? 0f : clip.length; } }

		// Nothing tells a source when it becomes active: it looks when asked. One that plays on awake is
		// taken as started when first seen active and enabled; one seen inactive has stopped.
		void Observe()
		{
			if (!isActiveAndEnabled)
			{
				if (seenActive) { seenActive = false; playing = false; paused = false; oneShotsEnd.Clear(); }
				return;
			}
			if (seenActive) return;
			seenActive = true;
			if (playOnAwake && clip != null && !playing) PlayAt(0f);
		}

		float RawPosition { get { return offset + Math.Max(0f, Time.time - startedAt) * Math.Abs(pitch); } }
		// a clip that doesn't loop ends when its length has passed, rewound
		void CheckEnd() { if (playing && !loop && RawPosition >= Length) { playing = false; offset = 0f; } }

		public bool isPlaying
		{
			get
			{
				Observe();
				oneShotsEnd.RemoveAll(end => end <= Time.time);
				CheckEnd();
				return playing || oneShotsEnd.Count > 0;
			}
		}

		/// <summary>The playing position in seconds.</summary>
		public float time
		{
			get
			{
				Observe();
				CheckEnd();
				if (!playing) return offset;
				float p = RawPosition, len = Length;
				if (len <= 0f) return 0f;
				return loop ? p % len : p;
			}
			set
			{
				float len = Length;
				float v = Math.Max(0f, len > 0f ? Math.Min(value, len) : 0f);
				offset = v;
				startedAt = Time.time;
			}
		}

		public void Play() { Play(0UL); }
		/// <summary>Plays after a delay given in samples of a 44.1 kHz output.</summary>
		public void Play(ulong delay) { PlayAt(delay / 44100f); }
		public void PlayDelayed(float delay) { PlayAt(delay); }
		void PlayAt(float delay)
		{
			Observe();
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			if (playing) offset = 0f; // playing again from the start; else from where it was paused or set
			paused = false;
			playing = clip != null;
			startedAt = Time.time + Math.Max(0f, delay);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Observe();
			if (clip == null || !isActiveAndEnabled) return;
			oneShotsEnd.Add(Time.time + clip.length / Math.Max(0.0001f, Math.Abs(pitch)));
		}

		public void Stop() { Observe(); playing = false; paused = false; offset = 0f; oneShotsEnd.Clear(); }
		public void Pause()
		{
			Observe();
			CheckEnd();
			if (!playing) return;
			float len = Length;
			offset = loop && len > 0f ? RawPosition % len : RawPosition;
			playing = false;
			paused = true;
		}

		/// <summary>Plays the clip at a point by a new object "One shot audio", destroyed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length * Math.Max(0.01f, Time.timeScale));
		}
	}
}
