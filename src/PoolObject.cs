/*
 * Base component for objects owned by GameObjectPool. Init, which the pool calls once right after
 * cloning, stores the owning pool. It also caches the renderers, colliders, audio sources and
 * MonoBehaviours on this object and its children, so callers can toggle them without searching
 * again. SetActive and Recycle use the cached GameObject and the stored pool, so both need Init to
 * have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolObject<T> : MonoBehaviour where T : PoolObject<T>
{
	public GameObjectPool<T> Pool;
	
	private Renderer[] renderers;
	private MonoBehaviour[] behaviours;
	private Collider[] colliders;
	private AudioSource[] audioSources;
	
	private GameObject thisGameObject;
	
	public void Init(GameObjectPool<T> pool)
	{
		Pool = pool;
		Component[] components = GetComponents<Component>();
		// This overload skips inactive children, so parts disabled in the prefab are left out of
		// every cache.
		Component[] componentsInChild = GetComponentsInChildren<Component>();
		
		MonoBehaviour[] monoBehaviours = GetComponents<MonoBehaviour>();
		MonoBehaviour[] monoBehavioursInChild = GetComponentsInChildren<MonoBehaviour>();
		
		List<Renderer>renderersList = new List<Renderer>();
		List<MonoBehaviour>monoBehavioursList = new List<MonoBehaviour>();
		List<Collider>collidersList = new List<Collider>();
		List<AudioSource> audioSourceList = new List<AudioSource>();
		List<GameObject> gameObjects = new List<GameObject>();

		foreach (Component comp in components)
		{
			// Each component goes into at most one list, checked in the order renderer, collider,
			// audio source.
			if (comp is Renderer)
			{
				renderersList.Add(comp as Renderer);
			}
			else if (comp is Collider)
			{
				collidersList.Add(comp as Collider);
			} else if (comp is AudioSource) {
				audioSourceList.Add(comp as AudioSource);
			}
		}
		
		foreach (Component comp in componentsInChild)
		{
			if (comp.gameObject == gameObject) continue;
			if (comp is Renderer)
			{
				renderersList.Add(comp as Renderer);
			}
			else if (comp is Collider)
			{
				collidersList.Add(comp as Collider);
			} else if (comp is AudioSource) {
				audioSourceList.Add(comp as AudioSource);
			}
			if (!gameObjects.Contains(comp.gameObject)) {
				gameObjects.Add(comp.gameObject);
			}
		}
		
		foreach (MonoBehaviour comp in monoBehaviours)
		{
			monoBehavioursList.Add(comp);
		}
		
		foreach (MonoBehaviour comp in monoBehavioursInChild)
		{
			if (comp.gameObject == gameObject) continue;
			monoBehavioursList.Add(comp);
		}
		
		// The arrays are fixed at Init, so components added later do not appear in them.
		renderers = renderersList.ToArray();
		behaviours = monoBehavioursList.ToArray();
		colliders = collidersList.ToArray();
		audioSources = audioSourceList.ToArray();
		thisGameObject = this.gameObject;
	}
	
	public void SetActive(bool active)
	{
		GetGameObject.SetActive(active);
	}
	
	public Renderer[] Renderers
	{
		get {
			return renderers;
		}
	}
	
	public MonoBehaviour[] Behaviours
	{
		get {
			return behaviours;
		}
	}
	
	public Collider[] Colliders
	{
		get {
			return colliders;
		}
	}
	
	public AudioSource[] AudioSources
	{
		get {
			return audioSources;
		}
	}
	
	public GameObject GetGameObject {
		get {
			return thisGameObject;
		}
	}
	
	public void Recycle()
	{
		// Hands this object back to the pool that created it; the cast holds because T is the
		// concrete subclass.
		Pool.Recycle(this as T);
	}
}
