/*
 * Restarts its own particle system once, then destroys its game object as soon as no particles,
 * including those of child systems, are left alive.
 */
using UnityEngine;

public class BoltArrival : MonoBehaviour
{
	ParticleSystem particles;
	
	void Start()
	{
		particles = GetComponent<ParticleSystem>();
		particles.Stop();
		particles.Clear();
		particles.Play();
	}
	
	void Update()
	{
		if (!particles.IsAlive(true))
		{
			DestroyImmediate(gameObject);
		}
	}
}
