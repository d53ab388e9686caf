/*
 * Simulates one dangling chain link: a spring pulls this Rigidbody toward a target object, an
 * oscillating wind pushes it, and its velocity is damped every physics step. FixedUpdate applies
 * the forces and keeps the link within maxDistance. Update repeats the distance clamp and turns
 * the link to face its target, so the link never shows overstretched between physics steps.
 * WindManager's wind replaces the local wind settings when globalWind is set or the manager forces
 * it. The simulation pauses while the player avatar is dead.
 */
using UnityEngine;

public class SpringChain : MonoBehaviour
{
	private Transform targetTransform;
	private Transform trans;
	private WindManager windManager;
	private PlayerAvatar player;

	#region public variables
	public GameObject target;
	
	public float springForce = 75;
	public float maxDistance = 1f;
	public float damping = 0.95f;
	
	
	public bool localOrientation = false;
	
	public Vector3 windDirection = Vector3.up;
	public float windMagnitude = 5;
	public float windOscillationMagnitude = 3;
	public float windOscillationFrequency = 3;
	public bool globalWind = false;
	/// <summary>
	/// The spring's length when it exerts no force; replaced by the starting distance when
	/// autoRestLength is set.
	/// </summary>
	public float restLength = 0.25f;
	public bool autoRestLength = false;
	#endregion
	
	// Use this for initialisation
	public void Start()
	{
		targetTransform = target.transform;
		trans = transform;
		windManager = MonoBehaviorSingleton<WindManager>.Instance;
		
		if (autoRestLength) {
			restLength = Vector3.Distance(targetTransform.position, trans.position);
		}

		player = MonoBehaviorSingleton<CharHelper>.IsAvailable() ? CharHelper.GetAvatar() : null;
		
		// WindManager's force flag can switch global wind on but never off.
		globalWind |= MonoBehaviorSingleton<WindManager>.Instance.force;
	}
	
	// Update is called once per frame
	public void Update()
	{
		if (!target || !targetTransform) return ;
		ClampDistanceAndReorient();
	}
	
	public void FixedUpdate()
	{
		if (!target || !targetTransform) return ;

		// Frozen while the avatar is dead; with no avatar present, the simulation always runs.
		if (player && player.avatarStateMachine.GetCurrentState() == ActionCode.DEAD) {
			return;
		}

		Vector3 distVector = (targetTransform.position - trans.position);
		float distanceSqrt = distVector.magnitude;
		Vector3 dir = distVector / distanceSqrt;
		
		// Spring force - F = -ke (from Hooke)
		if (distanceSqrt > maxDistance) {
			// Example: with maxDistance 1, a link 1.4 units away is moved to exactly 1 unit from
			// the target, along the same line.
			distVector = dir * maxDistance;
			distanceSqrt = maxDistance;
			trans.position = targetTransform.position - distVector;
		}
		
		// Positive when the spring is stretched, so the acceleration points toward the target.
		// Example: distance 0.5, restLength 0.25 and springForce 75 give 18.75; a link closer than
		// restLength is pushed away.
		float springMagnitude = (distanceSqrt-restLength) * springForce;
		Vector3 forceVector =  dir * springMagnitude;
		
		float magnitude = globalWind ? windManager.windMagnitude : windMagnitude;
		// Example: magnitude 5, oscillation 3 and frequency 3 give a strength that swings between
		// 2 and 8 with a period of 2/3 second.
		Vector3 windForce = (globalWind ? windManager.GetWindDirection() : windDirection) * ( magnitude + windOscillationMagnitude * Mathf.Sin(Time.time * Mathf.PI * windOscillationFrequency) );
		
		// Acceleration mode ignores the Rigidbody's mass.
		rigidbody.AddForce(forceVector + windForce, ForceMode.Acceleration);
		
		// Example: damping 0.95 at a 0.02-second step keeps 98.1% of the velocity each step.
		rigidbody.velocity *= 1 - (damping * Time.deltaTime);
	}
	
	protected void ClampDistanceAndReorient()
	{
		Vector3 targetPosition = targetTransform.position;
		
		Vector3 distVector = (targetPosition - trans.position);
		float distanceSqrt = distVector.magnitude;
		Vector3 dir = distVector / distanceSqrt;
		
		if (distanceSqrt > maxDistance) {
			distVector = dir * maxDistance;
			trans.position = targetPosition - distVector;
		}
		
		if (!localOrientation)
		{
			// Uses an up hint halfway between the target's forward and world up; localOrientation
			// uses the target's own up instead, so the link rolls with the target.
			trans.LookAt(targetTransform, (targetTransform.forward + Vector3.up).normalized);
		}
		else
		{
			trans.LookAt(targetTransform, targetTransform.up);
		}
	}
	
	public void OnDrawGizmos()
	{
		if (targetTransform != null)
		{
			Vector3 distVector = (targetTransform.position - trans.position);
			float springMagnitude = (distVector.magnitude - restLength) * springForce;
			// Draws the spring force as a ray in the editor, along with the link's up axis.
			Gizmos.DrawRay(trans.position, (distVector.normalized) * springMagnitude);
			Gizmos.DrawRay(trans.position, trans.up);
		}
	}
}
