/*
 * A screen splatter effect. Splat takes objects from the pool named SplatPool, scatters them under
 * this object with random rotation and makes them fully opaque. Update fades each one out over
 * SplatDuration seconds, then returns it to the pool. The static Instance is whichever object ran
 * Awake last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Splatters : MonoBehaviour
{
	public float SplatDuration = 2;
	
	private Pool pool = null;
	
	private List<PoolGameObject> splatters = new List<PoolGameObject>();
	
	static Splatters instance = null;
	
	void Awake()
	{
		instance = this;
		pool = MonoBehaviorSingleton<PoolManager>.Instance.GetPool("SplatPool");
	}
	
	public static Splatters Instance
	{
		get { return instance; }
	}
	
	public void Splat(float force)
	{
		// Example: force 3.4 gives 5 splatters, since 5.1 is truncated; any force below 2/3 gives
		// none.
		int numSplatters = (int)(force * 1.5f);
		for(int i = 0; i < numSplatters; i++)
		{
			Vector3 position = UnityEngine.Random.insideUnitSphere * Screen.width / 2;
			
			// Scale grows with how far up and right the point lies; on an 800-pixel-wide screen a
			// point at x 200, y 100 gets scale 0.75.
			float scale = (position.x + position.y) * 2 / Screen.width;
			Vector3 scaleV = Vector3.one * scale;
			
			Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0,360), Vector3.forward); 
			
			scaleV.z = 1;
			position.z = 0;
			
			PoolGameObject splatter = pool.Create(position, scaleV);				
			
			// A null result from the pool is skipped, so fewer splatters than requested may
			// appear.
			if(splatter != null)
			{
				splatter.transform.rotation = rotation;
				splatter.transform.parent = transform;
				Color c = splatter.renderer.material.color;
				c.a = 1;
				splatter.renderer.material.color = c;
				splatters.Add(splatter);
			}
		}
	}
	
	void Update()
	{
		for(int i = 0; i < splatters.Count; i++)
		{
			PoolGameObject goP = splatters[i];
			Color c = goP.renderer.material.color;
			
			float alfa = c.a;
			// Alpha drops linearly, so with SplatDuration 2 a fresh splat fades out in 2 seconds.
			alfa -= Time.deltaTime / SplatDuration;
			
			if(alfa < 0)
			{
				alfa = 0;
			}
			
			c.a = alfa;
			goP.renderer.material.color = c;
			
			if(alfa == 0)
			{
				goP.Recycle();
				// Removing by index and stepping back keeps the loop from skipping the element
				// that shifts into this slot.
				splatters.RemoveAt(i);
				i--;
			}
		}		
	}
}
