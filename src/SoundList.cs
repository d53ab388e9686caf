/*
 * The sounds of one scene. A subclass (SoundListMenu, SoundListInGame, SoundListCredits) names its
 * sounds in InitSoundList, each under the number of its id enum (SndIdMenu for SoundListMenu, and
 * so on), with AddSoundProp, or AddSoundPropLazy for a sound whose clip is loaded only when it
 * first plays. Clips are loaded from Resources/Sounds by the sound's name; a sound without a name
 * has no clip and stays silent. While the list is enabled the SoundManager plays from it.
 *
 * The arguments of a sound, in order: its id; the name of its clip; its priority (1 important,
 * 0 normal, -1 background), which decides which effect gives way when all voices are busy; whether
 * it loops; its kind; its volume in percent; the time in seconds at which it counts as ended (the
 * next music starts there while the tail rings on; 0 for the end of the clip); and the distances at
 * which a sound placed in the world starts to fade and can no longer be heard.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SoundList : MonoBehaviour
{
	const string SOUNDS_FOLDER = "Sounds/";

	/// <summary>
	/// One registered sound. The clip is loaded on first use when the sound is lazy.
	/// </summary>
	internal class SoundProp
	{
		public int id;
		public string name;
		public int priority;
		public bool loop;
		public SndType type;
		public float volume;
		public float endTime;
		public float minDistance;
		public float maxDistance;

		AudioClip clip;
		bool loaded;

		public AudioClip Clip
		{
			get
			{
				Load();
				return clip;
			}
		}

		public void Load()
		{
			if (!loaded)
			{
				loaded = true;
				if (!string.IsNullOrEmpty(name))
				{
					clip = Resources.Load(SOUNDS_FOLDER + name, typeof(AudioClip)) as AudioClip;
					if (clip == null)
					{
						Debug.LogWarning("Sound clip not found: " + SOUNDS_FOLDER + name);
					}
				}
			}
		}
	}

	readonly Dictionary<int, SoundProp> props = new Dictionary<int, SoundProp>();
	bool initialized;

	/// <summary>
	/// Registers every sound of the list with AddSoundProp and AddSoundPropLazy.
	/// </summary>
	protected abstract void InitSoundList();

	protected void AddSoundProp(int id, string name, int priority, bool loop, SndType type, int volume, float endTime, float minDistance, float maxDistance)
	{
		AddProp(id, name, priority, loop, type, volume, endTime, minDistance, maxDistance).Load();
	}

	protected void AddSoundPropLazy(int id, string name, int priority, bool loop, SndType type, int volume, float endTime, float minDistance, float maxDistance)
	{
		AddProp(id, name, priority, loop, type, volume, endTime, minDistance, maxDistance);
	}

	SoundProp AddProp(int id, string name, int priority, bool loop, SndType type, int volume, float endTime, float minDistance, float maxDistance)
	{
		if (props.ContainsKey(id))
		{
			Debug.LogWarning(GetType().Name + ": sound id " + id + " registered twice, the last one is kept");
		}

		SoundProp prop = new SoundProp();
		prop.id = id;
		prop.name = name;
		prop.priority = priority;
		prop.loop = loop;
		prop.type = type;
		prop.volume = volume / 100f;
		prop.endTime = endTime;
		prop.minDistance = minDistance;
		prop.maxDistance = maxDistance;
		props[id] = prop;
		return prop;
	}

	internal SoundProp GetSoundProp(int id)
	{
		Init();

		SoundProp prop;
		props.TryGetValue(id, out prop);
		return prop;
	}

	void Init()
	{
		if (!initialized)
		{
			initialized = true;
			InitSoundList();
		}
	}

	void Awake()
	{
		Init();
	}

	void OnEnable()
	{
		Init();
		SoundManager.Instance.AddSoundList(this);
	}

	void OnDisable()
	{
		// Nothing is made while the scene is torn down: a manager that is already gone has no list
		// to forget.
		if (MonoBehaviorSingleton<SoundManager>.IsInitialized())
		{
			MonoBehaviorSingleton<SoundManager>.Instance.RemoveSoundList(this);
		}
	}
}
