/*
 * A named pool of copies of one prefab under this object. Create hands out an inactive copy,
 * making a new one when none is free; Recycle takes it back, deactivated and parented here.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
	public string poolName = string.Empty;
	public GameObject prefab;
	public int initialSize = 0;

	private Stack<PoolGameObject> free = new Stack<PoolGameObject>();
	private bool filled;

	public void Awake()
	{
		Fill();
	}

	private void Fill()
	{
		if (filled)
		{
			return;
		}
		filled = true;
		for (int i = 0; i < initialSize; i++)
		{
			PoolGameObject copy = NewCopy();
			if (copy == null)
			{
				break;
			}
			Recycle(copy);
		}
	}

	private PoolGameObject NewCopy()
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject go = (GameObject)Instantiate(prefab);
		PoolGameObject poolObject = go.GetComponent<PoolGameObject>();
		if (poolObject == null)
		{
			poolObject = go.AddComponent<PoolGameObject>();
		}
		poolObject.pool = this;
		return poolObject;
	}

	/// <summary>
	/// A copy, active and reset, not parented; null when the pool has no prefab.
	/// </summary>
	public PoolGameObject Create()
	{
		Fill();
		PoolGameObject poolObject = free.Count > 0 ? free.Pop() : NewCopy();
		if (poolObject == null)
		{
			return null;
		}
		poolObject.transform.parent = null;
		poolObject.gameObject.SetActive(true);
		poolObject.Reset();
		return poolObject;
	}

	/// <summary>
	/// A copy placed at position with the given scale.
	/// </summary>
	public PoolGameObject Create(Vector3 position, Vector3 scale)
	{
		PoolGameObject poolObject = Create();
		if (poolObject != null)
		{
			poolObject.transform.position = position;
			poolObject.transform.localScale = scale;
		}
		return poolObject;
	}

	public void Recycle(PoolGameObject poolObject)
	{
		if (poolObject == null)
		{
			return;
		}
		poolObject.gameObject.SetActive(false);
		poolObject.transform.parent = transform;
		if (!free.Contains(poolObject))
		{
			free.Push(poolObject);
		}
	}
}
