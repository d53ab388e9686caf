/*
 * Gives each MonoBehaviour subclass T one shared instance, kept in static fields that are separate
 * for every T. The instance is claimed in Awake, or found lazily by Instance through
 * FindObjectOfType. Initialize runs once for each object that is claimed, from whichever of Awake
 * or Instance comes first. OnDestroy of the claimed object runs the subclass's Destroy and resets
 * the state, so the next claim initializes again. IsAvailable tells whether an instance exists
 * without logging anything, so callers can test for an optional singleton before using it.
 */
using UnityEngine;

public class MonoBehaviorSingleton<T> : MonoBehaviour where T : MonoBehaviorSingleton<T>
{
	static MonoBehaviorSingleton<T> instance;
	/// <summary>
	/// Starts true so that the first Awake or Instance lookup claims the object.
	/// </summary>
	static bool destroyed = true;
	static bool needInitialization = true;
	static bool initializedAtLeastOnce;
	static bool missingLogged;

	public void Awake()
	{
		if (!HasInstance())
		{
			Claim(this);
		}
		else if (!ReferenceEquals(instance, this))
		{
			Debug.LogError("Two instances of the same singleton '" + this + "'");
			return;
		}

		InitializeInstance();
	}

	public void OnDestroy()
	{
		// A duplicate that never became the instance leaves the shared state alone.
		if (!ReferenceEquals(instance, this))
		{
			return;
		}

		Destroy();
		destroyed = true;
		needInitialization = true;
		instance = null;
	}

	static public T Instance
	{
		get
		{
			return GetInstance(false);
		}
	}

	/// <summary>
	/// True when an instance is claimed or can be found in the scene. Never creates one and never
	/// logs, unlike Instance.
	/// </summary>
	public static bool IsAvailable()
	{
		if (!HasInstance())
		{
			MonoBehaviorSingleton<T> found = FindObjectOfType(typeof(T)) as MonoBehaviorSingleton<T>;
			if (found != null)
			{
				Claim(found);
			}
		}

		return HasInstance();
	}

	/// <summary>
	/// True once the claimed instance has run Initialize and until it is destroyed.
	/// </summary>
	public static bool IsInitialized()
	{
		return HasInstance() && !needInitialization;
	}

	protected virtual void Initialize() { }
	protected virtual void Destroy() { }

	/// <summary>
	/// Looks up the instance, claiming the first one found in the scene. With create set and none
	/// found, a new GameObject named after T is made with a T component on it.
	/// </summary>
	protected static T GetInstance(bool create)
	{
		if (!HasInstance())
		{
			MonoBehaviorSingleton<T> found = FindObjectOfType(typeof(T)) as MonoBehaviorSingleton<T>;
			if (found == null && create)
			{
				GameObject go = new GameObject(typeof(T).Name);
				found = go.AddComponent<T>();
			}

			// AddComponent normally runs Awake, which claims the object; while the engine holds
			// Awake back (during a scene build) the object is claimed here instead.
			if (found != null && !HasInstance())
			{
				Claim(found);
			}
		}

		if (HasInstance())
		{
			InitializeInstance();
		}
		else if (!initializedAtLeastOnce && !missingLogged)
		{
			// Logged once, and only if no instance was ever initialized; after a teardown,
			// Instance quietly returns null.
			missingLogged = true;
			Debug.LogError("Missing Singleton '" + typeof(T).Name + "'");
		}

		return (T)instance;
	}

	static bool HasInstance()
	{
		return instance != null && !destroyed;
	}

	/// <summary>
	/// Makes obj the instance. A different object than the last one needs its own Initialize.
	/// </summary>
	static void Claim(MonoBehaviorSingleton<T> obj)
	{
		if (!ReferenceEquals(instance, obj))
		{
			instance = obj;
			needInitialization = true;
		}
		destroyed = false;
	}

	/// <summary>
	/// The flag is cleared before Initialize runs, so Initialize may use Instance itself.
	/// </summary>
	static void InitializeInstance()
	{
		if (needInitialization)
		{
			needInitialization = false;
			initializedAtLeastOnce = true;
			missingLogged = false;
			instance.Initialize();
		}
	}
}
