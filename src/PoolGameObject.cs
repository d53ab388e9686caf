/*
 * A copy handed out by a named Pool; Recycle deactivates it and gives it back.
 */
using UnityEngine;

public class PoolGameObject : MonoBehaviour, Poolable
{
	[HideInInspector]
	public Pool pool;

	public virtual void Reset()
	{
	}

	public void Recycle()
	{
		if (pool != null)
		{
			pool.Recycle(this);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
