/*
 * Drives every visual effect from one scene instance that owns one ParticleSystem per effect, so
 * each effect can only be in one place at a time. A new request either restarts the effect
 * somewhere else or is turned away. Position-only effects go through PlayGenericParticleSystem,
 * which records whether the last successful play came from an overriding call. Following effects
 * are bound to a Transform and moved to it in every Update until they are stopped or the Transform
 * is destroyed. When gore is off, blood effects fall back to a small snow puff. Destroyed items
 * throw pre-built debris parts, grouped by type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ParticleSystemManager : MonoBehaviorSingleton<ParticleSystemManager>
{
	private const float MAX_ITEM_DESTROYED_FX_DISTANCE = 100f;

	public UnityEngine.ParticleSystem waterSplashParticleSystem;
	public UnityEngine.ParticleSystem itemDestroyedByAvatarParticleSystem;
	public UnityEngine.ParticleSystem snowSplashParticleSystem;
	public UnityEngine.ParticleSystem mediumSnowSplashParticleSystem;
	public UnityEngine.ParticleSystem bigSnowSplashParticleSystem;
	public UnityEngine.ParticleSystem smallSnowPuffParticleSystem;
	public UnityEngine.ParticleSystem hitWallParticleSystem;
	public UnityEngine.GameObject trapGorePartContainer;
	
	public UnityEngine.ParticleSystem bloodExplosion;
	public UnityEngine.ParticleSystem deathImpact;
	public UnityEngine.ParticleSystem lightningSparks;
	public UnityEngine.ParticleSystem electrocutionSparks;
	public UnityEngine.ParticleSystem shieldEffect;
	public UnityEngine.ParticleSystem luckyBreakEffect;
	public UnityEngine.ParticleSystem npcShootEffect;
	public UnityEngine.ParticleSystem npcWarningEffect;
	public UnityEngine.ParticleSystem grindingParticles;
	public UnityEngine.ParticleSystem railParticles;
	public UnityEngine.ParticleSystem sideImpactParticles;
	public UnityEngine.ParticleSystem treeShakeSnowParticles;
	public UnityEngine.ParticleSystem explosionEffect;
	public UnityEngine.ParticleSystem vehicleSmoke;
	public UnityEngine.ParticleSystem npcDestroyed;
	public UnityEngine.ParticleSystem genericShockwave;
	
	public SafetySpring safetySpringEffect;

	/// <summary>
	/// Holds one flag per system, true when the last successful play came from an overriding call;
	/// while it is true, every non-overriding request returns false, even after the system has
	/// finished playing.
	/// </summary>
	private Dictionary<ParticleSystem, Boolean> particlesOnUseByPlayer = new Dictionary<ParticleSystem, bool>();
	/// <summary>
	/// Filled once in Initialize; a type has an entry only if at least one debris part of that type
	/// exists.
	/// </summary>
	private Dictionary<ItemGoreType, List<ItemGorePart>> itemGoreMap;
	/// <summary>
	/// Lists the effects that currently follow a Transform; PlayAndBindParticleSystem clears a
	/// system's older bindings before adding a new one.
	/// </summary>
	private List<BoundParticleSystem> boundParticleSystems = new List<BoundParticleSystem>();

	protected override void Initialize() 
	{
		// Only these five get a flag up front; any other system gets its flag on first use in
		// PlayGenericParticleSystem.
		particlesOnUseByPlayer[snowSplashParticleSystem] = false;
		particlesOnUseByPlayer[mediumSnowSplashParticleSystem] = false;
		particlesOnUseByPlayer[bigSnowSplashParticleSystem] = false;
		particlesOnUseByPlayer[smallSnowPuffParticleSystem] = false;
		particlesOnUseByPlayer[hitWallParticleSystem] = false;

		// Initialize gore parts
		ItemGorePart[] goreParts = trapGorePartContainer.transform.GetComponentsInChildren<ItemGorePart>(true);
		itemGoreMap = new Dictionary<ItemGoreType, List<ItemGorePart>>(5);
		// Inactive children were gathered too, so parts can be authored disabled; each one is
		// initialized, hidden and filed under its type.
		for (int i = 0; i < goreParts.Length; i++) 
		{
			ItemGorePart p = goreParts[i];
			p.Initialize();
			p.gameObject.SetActive(false);
			if (!itemGoreMap.ContainsKey(p.type)) 
			{
				itemGoreMap[p.type] = new List<ItemGorePart>();
			}
			
			itemGoreMap[p.type].Add(p);
		}
	}
	
	protected void PlayAndBindParticleSystem(ParticleSystem sys, Transform trans, Vector3 offset, bool rot = true)
	{
		// Stopping first drops any earlier binding of this system, so it follows only the new
		// Transform; if the binding were added before this call, the stop would remove it again.
		StopParticleSystem(sys);
		boundParticleSystems.Add(new BoundParticleSystem(sys, trans, offset ));
		// Placed at once so the first frame is already right before Update starts tracking the
		// Transform.
		sys.transform.position = trans.position + offset;
		if (rot) {
			// rot only sets a fixed local yaw of 180 degrees; passing false keeps the system's
			// current rotation.
			sys.transform.localRotation = Quaternion.Euler(0f, 180f, 0f); 
		}
		PlayParticleSystem(sys);
	}
	
	protected void UnbindParticleSystem(ParticleSystem ps)
	{
		// Walks backwards so RemoveAt does not shift entries that have not been visited yet; every
		// binding of ps is removed.
		for (int i = boundParticleSystems.Count-1; i >= 0 ; i--) {
			if (boundParticleSystems[i].ps == ps) {
				boundParticleSystems.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Removes a binding of ps only when it belongs to this exact Transform, and reports whether
	/// one existed, so callers can stop an effect only while they still own it.
	/// </summary>
	protected bool UnbindParticleSystem(ParticleSystem ps, Transform trans)
	{
		for (int i = boundParticleSystems.Count-1; i >= 0 ; i--) {
			if (boundParticleSystems[i].ps == ps && boundParticleSystems[i].trans == trans) {
				boundParticleSystems.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns true when the system was moved, and restarted when reset is set. Example:
	/// PlaySnowSplash with isPlayer true always restarts the system and sets the flag; a later call
	/// with isPlayer false is then refused. With reset false the system is only moved, not
	/// restarted.
	/// </summary>
	protected bool PlayGenericParticleSystem(ParticleSystem sys, Vector3 position, bool overridePrevious, bool reset = true)
	{
		if (!particlesOnUseByPlayer.ContainsKey(sys)) {
			particlesOnUseByPlayer[sys] = false;
		}
		if (!overridePrevious && particlesOnUseByPlayer[sys]) {
			return false;
		}
		// An overriding call restarts even a system that is playing; a non-overriding call only
		// starts an idle one.
		if (!sys.isPlaying || overridePrevious)
		{
			if (reset) {
				StopParticleSystem(sys);
			}
			sys.transform.position = position;
			if (reset) {
				PlayParticleSystem(sys);
			}
			particlesOnUseByPlayer[sys] = overridePrevious;
			return true;
		}
		return false;
	}
	
	public void PlaySnowmobileSmokeEffect(Transform vehicle)
	{
		// Smoke exists only at STANDARD quality; the vehicle's up axis is forced to world up
		// before binding, which changes the vehicle's own Transform.
		if (QualityManager.GetQuality() == Quality.STANDARD) {
			vehicle.transform.up = Vector3.up;
			PlayAndBindParticleSystem(vehicleSmoke, vehicle, Vector3.zero, false);
		}
	}
	
	public void StopSnowmobileSmokeEffect()
	{
		if (QualityManager.GetQuality() == Quality.STANDARD) {
			StopParticleSystem(vehicleSmoke);
			UnbindParticleSystem(vehicleSmoke);
		}
	}
	
	public void PlayBloodExplosionWithoutSplat(Vector3 origin)
	{
		if (ConfigParams.Instance.UseGore())
		{
			RaycastHit hit = new RaycastHit();
			// Casts straight down up to 500 units against the given layer mask; if nothing is hit,
			// no effect plays.
			if ( Physics.Raycast(origin, Vector3.down, out hit, 500, 10240) )
			{
				// The ground point is lifted 0.05 along the surface normal, and the explosion is
				// raised another 0.1 above that.
				Vector3 position = hit.point + hit.normal * 0.05f;
				MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayBloodExplosion(position + Vector3.up*0.1f);
			}
		}
		else {
			// Without gore, the puff plays at the raw origin, not on the ground.
			PlaySmallSnowPuff(origin);
		}
	}
	
	/// <summary>
	/// Throws ten splats out from the ground point, in the plane of forward and right. Example:
	/// with minSize 0.5, maxSize 1 and maxDirectionalSize 2, the draws mag 0.8 and dirMag 1.2 aim a
	/// ray at a point 4 units out and give a splat scale of (0.8, 0.8, 2.0).
	/// </summary>
	public void PlayBloodExplosion(Vector3 origin, Vector3 forward, Vector3 right, float minSize, float maxSize, float maxDirectionalSize)
	{
		if (ConfigParams.Instance.UseGore())
		{
			int count = 10;
			RaycastHit hit0 = new RaycastHit();
			if ( Physics.Raycast(origin, Vector3.down, out hit0, 500, 10240) )
			{
				Vector3 position = hit0.point + hit0.normal * 0.05f;
				MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayBloodExplosion(position + Vector3.up*0.1f);
				for(int i = 0; i < count; i++)
				{
					float dirMag = UnityEngine.Random.Range(0f, maxDirectionalSize);
					float mag = UnityEngine.Random.Range(minSize, maxSize);
					Vector3 dir = ( forward * UnityEngine.Random.Range(-1f, 1f) + right * UnityEngine.Random.Range(-1f, 1f) ).normalized;
					
					Vector3 target = position + dir * ((mag + dirMag) * 2f);
					Vector3 look = position + dir;
					RaycastHit hit2 = new RaycastHit();
					// Each splat faces the point where a ray from origin toward the target meets a
					// surface, or faces along dir if the ray misses.
					if ( Physics.Raycast(origin, (target - origin), out hit2, 500, 10240) )
					{
						look = hit2.point + hit2.normal * 0.05f;
					}
					
					// Splats come from a round-robin pool, so the oldest live splat is reused once
					// the pool wraps around.
					BloodSplat bsp = MonoBehaviorSingleton<CycledPool<BloodSplat>>.Instance.GetNext();
					bsp.directional = true;
					bsp.transform.position = position;
					// LookAt turns the splat's z axis toward look, and that is the axis
					// directionalScale stretches by mag+dirMag.
					bsp.transform.LookAt(look, hit0.normal);
					bsp.directionalScale = new Vector3(mag, mag, (mag+dirMag));
					bsp.Start();
				}
			}
		}
		else {
			PlaySmallSnowPuff(origin);
		}
	}
	
	public void PlayTreeShakeSnow(Transform parent, Vector3 localPosition)
	{
		// Played at the world origin first, then reparented under the tree so the snow moves with
		// it.
		PlayGenericParticleSystem(treeShakeSnowParticles, Vector3.zero, true);
		treeShakeSnowParticles.transform.parent = parent;
		treeShakeSnowParticles.transform.localPosition = localPosition;
		treeShakeSnowParticles.transform.localRotation = Quaternion.Euler(0f, 180f, 180f);
		treeShakeSnowParticles.transform.localScale = Vector3.one * 1.5f;
		treeShakeSnowParticles.startColor = Color.white;
	}
	
	public void PlaySideImpact(Vector3 position, Vector3 direction)
	{
		if (PlayGenericParticleSystem(sideImpactParticles, position, true))
		{
			// Faces the system along direction; because the call overrides, the play always
			// succeeds.
			sideImpactParticles.transform.LookAt(position+direction);
		}
	}
	
	public void PlayDeathImpact(Vector3 position)
	{
		PlayGenericParticleSystem(deathImpact, position, true);
	}
	
	public void PlayNPCDestroyed(Vector3 position)
	{
		PlayGenericParticleSystem(npcDestroyed, position, true);
	}
	
	public void PlayGenericShockwave(Vector3 position)
	{
		PlayGenericParticleSystem(genericShockwave, position, true);
	}
	
	public void PlayElectrocutionSparks(Vector3 position)
	{
		if (QualityManager.GetQuality() == Quality.STANDARD) {
			PlayGenericParticleSystem(electrocutionSparks, position, true);
		}
	}
	
	public void PlayLightningSparks(Vector3 position)
	{
		if (QualityManager.GetQuality() == Quality.STANDARD) {
			PlayGenericParticleSystem(lightningSparks, position, true);
		}
	}
	
	public void PlayBloodExplosion(Vector3 position)
	{
		if (ConfigParams.Instance.UseGore())
		{
			PlayGenericParticleSystem(bloodExplosion, position, true);
		}
		else {
			PlaySmallSnowPuff(position);
		}
	}
	
	public void PlayShieldEffect(Transform trans)
	{
		PlayAndBindParticleSystem(shieldEffect, trans, Vector3.zero, false);
	}
	
	public void PlayLuckyBreakEffect(Transform trans)
	{
		PlayAndBindParticleSystem(luckyBreakEffect, trans, Vector3.zero, false);
	}
	
	public void PlayNPCShootEffect(Transform trans, Vector3 offset)
	{
		PlayAndBindParticleSystem(npcShootEffect, trans, offset, false);
	}
	
	public void StopNPCShootEffect(Transform trans)
	{
		// Stops the effect only if trans is still the Transform it follows, so an older owner
		// cannot cancel a newer owner's effect.
		StopParticleSystem(npcShootEffect, trans);
	}
	
	public void PlayNPCWarningEffect(Transform trans, Vector3 offset)
	{
		PlayAndBindParticleSystem(npcWarningEffect, trans, offset, false);
	}
	
	public void StopNPCWarningEffect(Transform trans)
	{
		StopParticleSystem(npcWarningEffect, trans);
	}
	
	public void PlayHitWall(Vector3 position, Vector3 direction, bool isPlayer=false)
	{
		// Only the player's hits override; any other hit plays only when the system is idle and
		// not claimed.
		if (PlayGenericParticleSystem(hitWallParticleSystem, position, isPlayer))
		{
			hitWallParticleSystem.transform.LookAt(position+direction);
		}
	}

	public void PlayMediumSnowSplash(Vector3 position, bool isPlayer=false)
	{
		PlayGenericParticleSystem(mediumSnowSplashParticleSystem, position, isPlayer);
	}

	public void PlayBigSnowSplash(Vector3 position, bool isPlayer=false)
	{
		PlayGenericParticleSystem(bigSnowSplashParticleSystem, position, isPlayer);
	}
	
	public void PlaySmallSnowPuff(Vector3 position, bool isPlayer=false)
	{
		PlayGenericParticleSystem(smallSnowPuffParticleSystem, position, isPlayer);
	}

	public void PlaySnowSplash(Vector3 position, Vector3 direction, bool isPlayer=false)
	{
		if (PlayGenericParticleSystem(snowSplashParticleSystem, position, isPlayer))
		{
			snowSplashParticleSystem.transform.LookAt(position+direction);
		}
	}

	public void PlayExplosion(Vector3 position)
	{
		// Bypasses the shared flag, so every call restarts the explosion at the new position.
		StopParticleSystem(explosionEffect);
		explosionEffect.transform.position = position;
		PlayParticleSystem(explosionEffect);
	}

	public void PlayItemDestroyedByAvatarEffect(Vector3 position, Vector3 forward, float impactVelocity, ItemGoreType type)
	{
		// Compares squared distances, so the 100-unit limit becomes 10000 and no square root is
		// taken.
		if ((CharHelper.GetAvatarPosition() - position).sqrMagnitude > (MAX_ITEM_DESTROYED_FX_DISTANCE * MAX_ITEM_DESTROYED_FX_DISTANCE)) {
			return;
		}
		// Unknown types fall back to Spiky debris; if there are no Spiky parts, nothing is thrown.
		if (itemGoreMap.ContainsKey(type) == false) {
			if (itemGoreMap.ContainsKey(ItemGoreType.Spiky) == false){
				return;
			}
			type = ItemGoreType.Spiky;
		}
		
		List<ItemGorePart> partList = itemGoreMap[type];
		// Every idle part of the type is launched at once; parts still in flight are left alone,
		// so a second hit soon after may throw fewer parts or none.
		for (int i = 0; i < partList.Count; i++) {
			if (!partList[i].gameObject.activeSelf) {
				partList[i].gameObject.SetActive(true);
				partList[i].Reset();
				// Each part starts one unit from position, in a random direction.
				partList[i].transform.position = position + UnityEngine.Random.onUnitSphere;
				
				// Launches mostly along forward, with a slight upward lift and a little jitter,
				// scaled by impactVelocity and a random factor from 1 to 1.25. Example: forward
				// (0,0,1) and impactVelocity 20 give between (0,5,20) and (0,6.25,25) before
				// jitter.
				Vector3 launchVelocity = (forward + UnityEngine.Random.onUnitSphere*0.1f + Vector3.up*0.25f) * impactVelocity * (1f + UnityEngine.Random.value*0.25f);
				partList[i].rigidbody.angularVelocity = UnityEngine.Random.onUnitSphere * 10000f;
				partList[i].rigidbody.velocity = launchVelocity;
			}
		}
	}

	public void StopParticleSystem(ParticleSystem ps, Transform trans)
	{
		// Stops the system only when this Transform owned a binding.
		if (UnbindParticleSystem(ps, trans)) {
			StopParticleSystem(ps);
		}
	}

	public void StopParticleSystem(ParticleSystem ps)
	{
		// Also clears bindings so Update stops moving the disabled system; Clear removes particles
		// already emitted.
		UnbindParticleSystem(ps);
		ps.Stop();
		ps.Clear();
		ps.gameObject.SetActive(false);
	}

	public void PlayParticleSystem(ParticleSystem ps)
	{
		// The object is activated before Play, because a system on an inactive object does not
		// play.
		ps.gameObject.SetActive(true);
		ps.Play();
	}

	public void Reset()
	{
		// Only the water splash is handled here.
		waterSplashParticleSystem.Stop();
		waterSplashParticleSystem.Clear();
		waterSplashParticleSystem.gameObject.SetActive(false);
	}

	public void Update()
	{
		// Walks backwards so removals do not shift entries that have not been visited; the bool
		// test uses Unity's destroyed-object check, so a destroyed Transform loses its binding and
		// the system stays where it was.
		for (int i = boundParticleSystems.Count-1; i >= 0 ; i--) {
			if (boundParticleSystems[i].trans) {
				boundParticleSystems[i].ps.transform.position = boundParticleSystems[i].trans.position + boundParticleSystems[i].offset;
			}
			else {
				boundParticleSystems.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Holds one following effect: the system, the Transform it tracks, and a world-space offset
	/// added to that Transform's position.
	/// </summary>
	private class BoundParticleSystem
	{
		public ParticleSystem ps;
		public Transform trans;
		public Vector3 offset;
		
		public BoundParticleSystem(ParticleSystem ps, Transform trans, Vector3 offset)
		{
			this.ps = ps;
			this.trans = trans;
			this.offset = offset;
		}
	}
}
