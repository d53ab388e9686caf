/*
 * Makes poolSize inactive prefab copies up front and hands them out round-robin; GetNext
 * reactivates and resets the next copy even if it is still in use, so the oldest copy is reclaimed
 * first.
 */
using UnityEngine;

public class CycledPool<T> : MonoBehaviorSingleton<CycledPool<T>> where T : Component, Poolable
{
	public T prefab;

	public int poolSize = 30;
	
	private T[] pool;
	private int index;
	
	protected override void Initialize() 
	{
		pool = new T[poolSize];
		for( int i = 0; i < poolSize; i++ )
		{
			T t = (GameObject.Instantiate(prefab.gameObject) as GameObject).GetComponent<T>();
			t.gameObject.SetActive(false);
			pool[i] = t;
		}
	}
	
	public T GetNext()
	{
		T t = pool[index];
		t.gameObject.SetActive( true );
		t.Reset();

		index = (index+1) % poolSize;
		return t;
	}
}
