/*
 * Gives each MonoBehaviour subclass T one shared instance, kept in static fields that are separate
 * for every T. The instance is claimed in Awake or GUI3DInit, or found lazily by Instance through
 * FindObjectOfType. Initialize runs once per lifetime, from whichever of Awake or Instance comes
 * first. OnDestroy runs the subclass's Destroy and resets the flags, so the next claim initializes
 * again.
 */
using UnityEngine;

public interface IGUI3DInit
{
	void GUI3DInit();
	void GUI3DDestroy();
}

public class MonoBehaviorSingletonGUI3D<T> : MonoBehaviour, IGUI3DInit where T : MonoBehaviorSingletonGUI3D<T>
{
	protected static bool setToNullAfterDestroy = true;
	static MonoBehaviorSingletonGUI3D<T> instance;
	protected bool Destroyed
	{
		get { return destroyed; }
	}
	/// <summary>
	/// Starts true so that the first Awake or Instance lookup claims the object.
	/// </summary>
	static bool destroyed = true;
	static bool initializedAtLeastOnce;
	static bool needInitialization = true;
	static bool awakeCalled = false;
	public void Awake()
	{
		awakeCalled = true;
		if (instance == null || destroyed)
		{
			instance = this;
			destroyed = false;
		}
		else if (instance != this)
		{
			Debug.LogError("Two instances of the same singleton '" + this + "'");
		}

		if (needInitialization)
		{
			needInitialization = false;
			initializedAtLeastOnce = true;
			Initialize();
		}
	}
	public void GUI3DInit()
	{
		instance = this;
		destroyed = false;
	}
	public void GUI3DDestroy()
	{
		// Runs the teardown here only when Awake never ran for this object.
		if (!awakeCalled)
		{
			OnDestroy();
		}
	}
	public void OnDestroy()
	{
		if (instance != null && instance != this)
		{
			return;
		}
		Destroy();
		destroyed = true;
		needInitialization = true;
		if (setToNullAfterDestroy)
		{
			instance = null;
		}
		awakeCalled = false;
	}

	static public T Instance
	{
		get
		{
			if (instance == null || destroyed || needInitialization)
			{
				if (instance == null || destroyed)
				{
					MonoBehaviorSingletonGUI3D<T> found = FindObjectOfType(typeof(MonoBehaviorSingletonGUI3D<T>)) as MonoBehaviorSingletonGUI3D<T>;
					if (found != null)
					{
						instance = found;
						destroyed = false;
					}
				}

				if (instance != null && !destroyed)
				{
					if (needInitialization)
					{
						needInitialization = false;
						initializedAtLeastOnce = true;
						instance.Initialize();
					}
				}
				else
				{
					// Logs only if no instance was ever initialized; after a teardown, Instance
					// quietly returns null.
					if (!initializedAtLeastOnce)
					{
						Debug.LogError("Missing Singleton '" + typeof(T).Name + "'");
					}
				}
			}

			return (T)instance;
		}
	}

	protected virtual void Initialize() { }
	protected virtual void Destroy() { }

	public static bool IsInitialized()
	{
		return instance != null && !destroyed;
	}
}
