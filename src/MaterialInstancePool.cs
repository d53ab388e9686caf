/*
 * Caches one copy of each source material, made on the first request and shared by every later
 * caller, so a change to the copy affects all its users. Destroy frees every copy. A null material
 * logs an error and returns null. MaterialIsInstance searches the cached copies, not the sources.
 */

using System.Collections.Generic;
using UnityEngine;

public class MaterialInstancePool : MonoBehaviorSingletonCreate<MaterialInstancePool> {
	private Dictionary<Material, Material> pool;
	
	#region init
	protected override void Initialize() 
	{
		pool = new Dictionary<Material, Material>();
	}
	
	protected override void Destroy()
	{
		foreach (Material m in pool.Values) {
			Object.Destroy(m);
		}
		pool.Clear();
	}
	
	#endregion
	
	public bool MaterialIsInstance(Material m)
	{
		return pool.ContainsValue(m);
	}
	
	public Material GetMaterialInstance(Material m)
	{
		if (m == null)
		{
			Debug.LogError("Trying to instance a null material");
			return null;
		}
		
		if ( pool.ContainsKey(m) )
		{
			return pool[m];
		}
		else
		{
			Material copy = new Material(m);
			pool[m] = copy;
			return copy;
		}
	}
}
