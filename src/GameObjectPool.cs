/*
 * Creates count clones of a prefab up front; each gets a T component bound to this pool, is
 * parented under parent, and is hidden. Create takes the first idle clone, or makes a new one and
 * logs a warning when none are left. Recycle, which PoolObject.Recycle calls, hides a clone and
 * puts it back on the idle list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool<T> where T : PoolObject<T>
{
	private GameObject type;
	private Transform parent;
	private List<T> objects = new List<T>();
	
	public GameObjectPool(GameObject type, int count, Transform parent)
	{

		this.type = type;
		this.parent = parent;
		
		for (int i = 0; i < count; i++) {
			T obj = Instanciate();
			obj.transform.parent = parent;
			obj.SetActive(false);
			objects.Add(obj);
		}
	}
	
	private T Instanciate()
	{
		GameObject go = GameObject.Instantiate(type) as GameObject;
		T obj = go.AddComponent<T>();
		obj.Init(this);
		
		obj.transform.parent = parent;
		return obj;
	}
	
	public T Create()
	{
		T obj = null;
		if (objects.Count > 0) {
			obj = objects[0];
			objects.RemoveAt(0);
			obj.SetActive(true);
		}
		else {
			obj = Instanciate();
			Debug.LogWarning("Warning: Creating GameObjects in runtime! => " + obj.name);
		}
		return obj;
	}
	
	public void Recycle(T obj)
	{
		obj.SetActive(false);
		objects.Add(obj);
	}
}
