/*
 * An eskimo that wanders inside its radius until the living player comes within
 * followPlayerDistance. It then turns to face the player and, once inside a slightly randomized
 * throwing distance, throws a spear after a short wind-up. It waits a difficulty-based reload time
 * and goes back to wandering. When the player's avatar hits it, it is either smashed and
 * disappears at once, or becomes a ragdoll by gaining a SphereCollider and Rigidbody at runtime,
 * then vanishes after deadTime. Update moves through the state machine every frame and pushes the
 * state into the animator afterwards.
 */
using UnityEngine;
using System;

public class ItemTrapEskimoSpear : ItemWalkInsideRadius
{
	public Transform eskimoTransform;
	public Animator eskimoAnimator;
	public SpearController spearController;
	
	[DataSerializable]
	float followPlayerDistance;
	[DataSerializable]
	float throwingDistance;
	
	public float spearSpeed = 45f;
	public float deadTime = 4f;
	
	const float SPEAR_THROW_ANIMATION_DELAY = 0.25f;
	const float THROWING_DISTANCE_NOISE = 10f;
	
	public float minTimeBetweenIdleSounds = 4f;
	public float maxTimeBetweenIdleSounds = 8f;
	
	/// <summary>
	/// Countdown in seconds to the next idle voice line; it only runs while idle and the player is
	/// out of range.
	/// </summary>
	private float nextIdleSound;
	EskimoState state;
	
	PlayerAvatar player;
	
	/// <summary>
	/// Per-instance trigger range, so eskimos placed with equal settings don't all throw at the
	/// same moment.
	/// </summary>
	float throwingDistanceWithNoise;
	
	float stateTime;
	
	SphereCollider sphereCollider;
	Rigidbody rb;
	
	enum EskimoState
	{
		Idle,
		PlayerClose,
		Throwing,
		PostThrow,
		Dead
	}

	#region --- Save & Load (For Item Editor) ---

	public override void Serialize(DataSerializer dataSerializer)
	{
		base.Serialize(dataSerializer);
		dataSerializer.Serialize("followPlayerDistance", ref followPlayerDistance);
		dataSerializer.Serialize("throwingDistance", ref throwingDistance);
	}

	public override void LoadDefaultParameters()
	{
		base.LoadDefaultParameters();
		followPlayerDistance = 70f;
		throwingDistance = 40f;
	}

	#endregion

	protected override void OnInit()
	{
		base.OnInit();
		
		player = CharHelper.GetAvatar();
		
		// Any ragdoll components added on a previous death are removed before reuse.
		DisableRagdoll();
		
		// Subtracts up to 10 units. For example, 40 − 0.3 × 10 = 37. A negative result falls back
		// to the unmodified distance.
		throwingDistanceWithNoise = throwingDistance - UnityEngine.Random.value * THROWING_DISTANCE_NOISE;
		if(throwingDistanceWithNoise < 0f)
		{
			throwingDistanceWithNoise = throwingDistance;
		}
		
		nextIdleSound = UnityEngine.Random.Range(minTimeBetweenIdleSounds, maxTimeBetweenIdleSounds);
		
		spearController.Init();
	}

	protected override void OnReset()
	{
		base.OnReset();
		DisableRagdoll();
		SwitchState(EskimoState.Idle);
		
		eskimoTransform.localRotation = Quaternion.identity;
		spearController.Reset();
	}
	
	void SwitchState(EskimoState newState)
	{
		// stateTime only restarts on a real change, so switching to the current state keeps the
		// timer running.
		if(newState != state)
		{
			state = newState;
			stateTime = 0;
		}
	}

	public override void Update()
	{
		if(PauseManager.Pause)
		{
			return;
		}
		
		// Without a player avatar nothing advances, including the Dead timer.
		if(!player)
		{
			return;
		}
		
		stateTime += Time.deltaTime;
		
		// This is a squared distance, so every comparison below squares its threshold, for example
		// 70 × 70 = 4900.
		float distance = (player.trans.position - trans.position).sqrMagnitude;
		
		bool playerAlive = player.Alive;
		
		switch(state)
		{
		case EskimoState.Idle:
			
			UpdateWalkInsideRadius();
		
			if(playerAlive && distance < followPlayerDistance * followPlayerDistance)
			{
				StopWalking();
				SwitchState(EskimoState.PlayerClose);
			}
			else
			{
				nextIdleSound -= Time.deltaTime;
				if(nextIdleSound <= 0f)
				{
					nextIdleSound = UnityEngine.Random.Range(minTimeBetweenIdleSounds, maxTimeBetweenIdleSounds);
					MonoBehaviorSingleton<SoundManager>.Instance.PlayRandomFx<SndIdInGame>(new SndIdInGame[] { SndIdInGame.SND_ESKIMO_IDLE1 , SndIdInGame.SND_ESKIMO_IDLE2 , SndIdInGame.SND_ESKIMO_IDLE3 }, trans.position);
				}
			}
			break;
		case EskimoState.PlayerClose :
			if(playerAlive)
			{
				RotateEskimoToPlayer();
				
				if(distance < throwingDistanceWithNoise * throwingDistanceWithNoise)
				{
					SwitchState(EskimoState.Throwing);
					MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_ESKIMO_SPEAR_TOSS, trans.position);
					MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayNPCShootEffect(transform, Vector3.up*0.75f);
				}
			}
			else
			{
				SwitchState(EskimoState.Idle);
			}
			break;
		case EskimoState.Throwing :
			
			RotateEskimoToPlayer();
			
			// The spear leaves the hand 0.25 s after the throw starts, which gives the animation
			// time to wind up.
			if(stateTime > SPEAR_THROW_ANIMATION_DELAY)
			{
				spearController.ThrowSpear(player);
				SwitchState(EskimoState.PostThrow);
			}
			break;
		case EskimoState.PostThrow :
			
			RotateEskimoToPlayer();
			
			// While the player is dead the eskimo stays in PostThrow and does not rearm.
			if(stateTime > MonoBehaviorSingleton<DifficultyParameters>.Instance.GetDifficultyByDistance().trapShootReloadTime && playerAlive)
			{
				// Reset then Init prepares a fresh spear before the eskimo returns to Idle.
				spearController.Reset();
				spearController.Init();
				SwitchState(EskimoState.Idle);
			}
			
			break;
		case EskimoState.Dead:
			if(stateTime > deadTime)
			{
				MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayNPCDestroyed(trans.position);
				gameObject.SetActive(false);
			}
			break;
		}
		
		UpdateAnimator();
	}
	
	void UpdateAnimator()
	{
		eskimoAnimator.SetBool("dead", state == EskimoState.Dead);
		eskimoAnimator.SetBool("aiming", state == EskimoState.PlayerClose);
		eskimoAnimator.SetBool("shooting", state == EskimoState.Throwing || state == EskimoState.PostThrow);
	}
	
	void RotateEskimoToPlayer()
	{
		Vector3 direction = player.trans.position - trans.position;
		direction.y = 0f;
		// After Normalize the vector has length 1, or 0 when the player is almost straight above
		// or below. The check skips the latter, where LookRotation has no usable direction.
		direction.Normalize();
		
		if(direction.magnitude > .1f)
		{
			Quaternion toRotation = Quaternion.LookRotation(direction, Vector3.up);
			// Turns toward the player at no more than 180° per second.
			eskimoTransform.rotation = MathUtils.RotateTowards(eskimoTransform.rotation, toRotation, Time.deltaTime * 180f);
		}
	}

	public override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();
		if(player != null)
		{
			Vector3 p1 = player.trans.position;
			// Estimates the player's velocity from the forward direction of the waypoint under
			// them, times their speed. This is used to show where a spear at spearSpeed would meet
			// them.
			Vector3 d1 = player.physics.lastChunkBelowHitInfo.waypoint.forward * player.physics.GetSpeed();
		
			Vector3 p2 = transform.position;
			
			Vector2 intersection;
			if(MathUtils.CalculateIntersection(new Vector2(p2.x, p2.z), 
				                               new Vector2(p1.x, p1.z), 
				                               new Vector2(d1.x, d1.z), 
				                               spearSpeed, 
				                               out intersection))
			{
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(transform.position, 1f);
				
				Vector3 pos = new Vector3(intersection.x, transform.position.y, intersection.y);
				
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(pos, 1f);
				
				Gizmos.DrawLine(transform.position, pos);
			}
		}
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, throwingDistance);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, followPlayerDistance);
	}

	protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		if(state == EskimoState.Dead)
		{
			return;
		}

		// A smashed eskimo vanishes immediately with no ragdoll, and only the player earns the
		// adrenaline bonus and the kill event.
		if(Smashed(avatar))
		{
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayBloodExplosionWithoutSplat(trans.position);
			gameObject.SetActive(false);
			
			if(avatar.IsPlayer)
			{
				((PlayerAvatar)avatar).adrenaline.AddBonus(MonoBehaviorSingleton<DifficultyParameters>.Instance.GetParametersByDifficulty().adrNpcSmash);
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_DEAD_EXPLODE);
				MissionEventFactory.DispatchNpcKilledEvent(NpcType.Eskimo, NpcKilledEvent.KillType.Smash);
			}
		}
		else
		{
			if(avatar.IsPlayer)
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayRandomFx<SndIdInGame>(new SndIdInGame[] { SndIdInGame.SND_ESKIMO_DIE1 , SndIdInGame.SND_ESKIMO_DIE2 }, trans.position);
			}
			
			EnableRagdoll();
			
			// Stops the new ragdoll sphere from colliding with the avatar that just hit it. The
			// call is skipped when that avatar's collider is disabled or inactive.
			if(avatar.collider.enabled && avatar.gameObject.activeInHierarchy)
			{
				Physics.IgnoreCollision(avatar.collider, sphereCollider);
			}
			
			// The body is launched at 1.5 times the avatar's velocity plus 10 units upward,
			// spinning about a random, upward-biased axis at 0.4 times the avatar's speed.
			rb.velocity = avatar.physics.velocity * 1.5f + Vector3.up * THROWING_DISTANCE_NOISE;
			rb.angularVelocity = Vector3.Normalize(UnityEngine.Random.insideUnitSphere + Vector3.up) * avatar.physics.velocity.magnitude * .4f;
			rb.angularDrag = 0.01f;
			rb.SetMaxAngularVelocity(50f);
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlaySideImpact(trans.position, Vector3.Normalize(avatar.trans.position - trans.position));
			
			SwitchState(EskimoState.Dead);
			
			if(avatar.IsPlayer)
			{
				MissionEventFactory.DispatchNpcKilledEvent(NpcType.Eskimo, NpcKilledEvent.KillType.Hit);
			}
		}
		
		if(avatar.IsPlayer)
		{
			MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().LightCameraShake(.5f);
		}
	}
	
	void DisableRagdoll()
	{
		if(sphereCollider)
		{
			// The components are destroyed rather than disabled, and EnableRagdoll adds new ones
			// at the next death.
			Destroy(sphereCollider);
			sphereCollider = null;
		}
		if(rb)
		{
			Destroy(rb);
			rb = null;
		}
	}
	
	void EnableRagdoll()
	{
		if(!sphereCollider)
		{
			sphereCollider = this.gameObject.AddComponent<SphereCollider>();
			sphereCollider.center = new Vector3(0, 0.9f, 0);
			sphereCollider.radius = 1f;
		}
		if(!rb)
		{
			rb = this.gameObject.AddComponent<Rigidbody>();
		}
	}
	
	bool Smashed(Avatar avatar)
	{		
		// A stomp always counts as a smash, wherever the avatar is.
		if(avatar.avatarStateMachine.GetCurrentState() == ActionCode.STOMPING)
		{
			return true;
		}

		Vector3 velocity = avatar.physics.velocity;

		Vector3 relativePos = avatar.trans.position - trans.position;

		// Otherwise it counts only when the avatar is within 0.5 horizontally on both axes, more
		// than 0.5 above, and falling faster than 5 units per second.
		return Mathf.Abs(relativePos.x) < .5f && Mathf.Abs(relativePos.z) < .5f && relativePos.y > .5f && velocity.y < -5f;
	}
}
