/**
 * OuthouseDestruction.cs
 * Manages the destruction of both the player and Grimmy version.
 */
using UnityEngine;
using System.Collections.Generic;

public class OuthouseDestruction : MonoBehaviour
{
	public ParticleSystem[] explosionParticles;
	public GameObject explosionOrigin;
	public Rigidbody[] plankPrefabs;
	/// <summary>
	/// Start fills the pool with this many planks chosen at random from plankPrefabs.
	/// PlankExplosion caps its count at this value.
	/// </summary>
	public int maxPlanks = 30;
	
	public Renderer baseOuthouse;
	public Renderer destroyedByPlayer;
	public Renderer destroyedByGrimmy;
	public Renderer exploded;
	
	private int poolIndex = 0;
	private List<Rigidbody> plankPool = new List<Rigidbody>();
	
	public void Start()
	{
		//Create the planks
		for (int i = 0; i < maxPlanks; i++)
		{
			int index = Random.Range(0, plankPrefabs.Length); 
			GameObject newPlank = Instantiate(plankPrefabs[index].gameObject) as GameObject;
			newPlank.SetActive(false);
			plankPool.Add(newPlank.GetComponent<Rigidbody>());
		}
		// Renderers are reset only when all four are assigned. The destruction methods then
		// advance base, destroyedByPlayer, destroyedByGrimmy and exploded in turn, each hiding the
		// previous stage.
		if (baseOuthouse && destroyedByPlayer && destroyedByGrimmy && exploded)
		{
			baseOuthouse.enabled = true;
			destroyedByPlayer.enabled = false;
			destroyedByGrimmy.enabled = false;
			exploded.enabled = false;
		}
		return;
	}
	
	protected void PlankExplosion(int count, float scale, float upwardsVelocity)
	{	
		int planks = Mathf.Min(count, maxPlanks);
		for(int i=0;i<planks;i++)	
		{
			Rigidbody plank = plankPool[poolIndex];

			plank.gameObject.SetActive(true);
			// The launch direction is a random hemisphere vector plus upwardsVelocity along up,
			// scaled by 40.
			plank.velocity = (MathUtils.InsideUnitHemisphere() + Vector3.up * upwardsVelocity) * 40.0f;
			plank.angularVelocity = Random.insideUnitSphere * 60.0f;

			plank.gameObject.transform.position = explosionOrigin.transform.position;
			plank.gameObject.transform.rotation = Random.rotation;
			// The size is a random fraction of scale times 0.8 of this transform's localScale
			// magnitude. For unit scale that magnitude is about 1.732.
			plank.gameObject.transform.localScale = Vector3.one * Random.value * scale * (transform.localScale.magnitude * 0.8f);
			
			// The index wraps after maxPlanks-1. With 30 planks, two 5-plank blasts and then a
			// 20-plank blast use indices 0-9 and then 10-29, and later blasts relaunch reused
			// planks.
			poolIndex = (poolIndex >= (maxPlanks - 1)) ? 0 : poolIndex + 1;
		}
		return;
	}
	
	protected void PlayFX()
	{
		for (int i = 0; i < explosionParticles.Length; ++i)
		{
			ParticleSystem explosionParticlesParticleSystem = explosionParticles[i];
			Vector3 particleScale = explosionParticlesParticleSystem.transform.localScale;
			// Unparenting lets the effect play independently of this object. The captured local
			// scale is then re-applied, because unparenting would otherwise leave the inherited
			// world scale.
			explosionParticlesParticleSystem.transform.parent = null;
			explosionParticlesParticleSystem.transform.localScale = particleScale;
			explosionParticlesParticleSystem.Stop();
			explosionParticlesParticleSystem.Clear();
			explosionParticlesParticleSystem.Play();
		}
	}
	
	
	public void DestructByPlayer()
	{
		PlankExplosion(5, 0.5f, 0.5f);
		PlayFX();

		if (baseOuthouse && destroyedByPlayer)
		{
			baseOuthouse.enabled = false;
			destroyedByPlayer.enabled = true;
		}
	}
	
	public void DestructByGrimmy()
	{
		PlankExplosion(5, 0.65f, 0.4f);
		PlayFX();
		
		if (destroyedByPlayer && destroyedByGrimmy)
		{
			destroyedByPlayer.enabled = false;
			destroyedByGrimmy.enabled = true;
		}
	}
	
	public void Explode() 
	{
		PlankExplosion(20 , 1f, 0.25f);
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_TRAP_DESTROYED);
		PlayFX();
		
		if (destroyedByGrimmy && exploded)
		{
			destroyedByGrimmy.enabled = false;
			exploded.enabled = true;
		}
	}
	
	/// <summary>
	/// Puts the particle objects back under this transform and deactivates them, then destroys
	/// every pooled plank and empties the list.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < explosionParticles.Length; ++i)
		{
			ParticleSystem explosionParticlesParticleSystem = explosionParticles[i];
			explosionParticlesParticleSystem.gameObject.SetActive(false);
			explosionParticlesParticleSystem.transform.parent = transform;
		}
		
		for (int i = 0; i < plankPool.Count; i++)
		{
			Rigidbody plank = plankPool[i];
			Destroy(plank.gameObject);
		}
		plankPool.Clear();
	}
}
