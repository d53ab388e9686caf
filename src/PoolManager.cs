/*
 * Finds the named pools among this object's children.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviorSingleton<PoolManager>
{
	private Dictionary<string, Pool> pools;

	protected override void Initialize()
	{
		pools = null;
	}

	/// <summary>
	/// The child pool with that name (its poolName, or its object's name); null when none.
	/// </summary>
	public Pool GetPool(string poolName)
	{
		if (pools == null)
		{
			pools = new Dictionary<string, Pool>();
			Pool[] children = GetComponentsInChildren<Pool>(true);
			for (int i = 0; i < children.Length; i++)
			{
				string key = string.IsNullOrEmpty(children[i].poolName) ? children[i].name : children[i].poolName;
				if (!pools.ContainsKey(key))
				{
					pools.Add(key, children[i]);
				}
			}
		}
		Pool pool;
		pools.TryGetValue(poolName, out pool);
		return pool;
	}
}
