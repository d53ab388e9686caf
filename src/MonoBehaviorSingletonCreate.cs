/*
 * A MonoBehaviorSingleton that never goes missing: when no instance is claimed or found in the
 * scene, Instance makes a new GameObject named after T with a T component on it. The new object
 * is an ordinary scene object, so a subclass that must outlive scene loads calls DontDestroyOnLoad
 * in its Initialize. IsAvailable only looks and never creates.
 */
using UnityEngine;

public class MonoBehaviorSingletonCreate<T> : MonoBehaviorSingleton<T> where T : MonoBehaviorSingletonCreate<T>
{
	new static public T Instance
	{
		get
		{
			return GetInstance(true);
		}
	}
}
