/*
 * Runs a penguin NPC that wanders through its radius-walking base and chirps at random intervals
 * until an avatar hits it. A hit either smashes it at once, or turns it into a temporary ragdoll
 * that is flung away and removed after deadTime. The ragdoll collider and rigidbody are added on
 * demand and destroyed again on reset or removal, so the idle penguin carries neither component.
 */
using UnityEngine;

public class ItemTrapPenguin : ItemWalkInsideRadius {
	enum PenguinState {
		Idle,
		Dead
	}
	
	public PenguinAnimation penguinAnimator;
	public float deadTime = 4.0f;
	public float minTimeBetweenIdleSounds = 8.0f;
	public float maxTimeBetweenIdleSounds = 16.0f;
	private float nextIdleSound;
	
	private PenguinState state;
	private float stateTime;
	
	private SphereCollider sphereCollider;
	private Rigidbody rb;
	
	protected override void OnInit() {
		base.OnInit();
		nextIdleSound = Random.Range(minTimeBetweenIdleSounds, maxTimeBetweenIdleSounds);
	}	
	protected override void OnReset() {
    	base.OnReset();
    	DisableRagdoll();
    	SwitchState(PenguinState.Idle);
	}	
	
	/// <summary>
	/// stateTime restarts only on a real change, so switching to the current state keeps its
	/// elapsed time.
	/// </summary>
	void SwitchState(PenguinState newState) {
		if (newState != state) {
			state = newState;
			stateTime = 0;
		}
	}
	
	public override void Update() {
		if (PauseManager.Pause) {
			return;
		}		
		stateTime += Time.deltaTime;
		switch (state) {
        case PenguinState.Idle:
			UpdateWalkInsideRadius();
			
			nextIdleSound -= Time.deltaTime;
			if (nextIdleSound <= 0) {
				nextIdleSound = Random.Range(minTimeBetweenIdleSounds, maxTimeBetweenIdleSounds);
				SoundManager.Instance.PlayRandomFx(new SndIdInGame[] { SndIdInGame.SND_PENGUIN_IDLE1, SndIdInGame.SND_PENGUIN_IDLE2 }, trans.position);
			}
            break;
        case PenguinState.Dead:
            if (stateTime > deadTime) {
            	ParticleSystemManager.Instance.PlayNPCDestroyed(trans.position);
				DisableRagdoll();
                gameObject.SetActive(false);
            }
			break;
		}			
		UpdateAnimator();
	}
	
	protected override void OnHitByAvatar(Avatar avatar, Collider collider) {
		// A penguin already flying as a ragdoll ignores further hits.
		if (state == PenguinState.Dead) {
			return;
		}
		if (Smashed(avatar)) {
			ParticleSystemManager.Instance.PlayBloodExplosionWithoutSplat(trans.position);
			gameObject.SetActive(false);
			if (avatar.IsPlayer) {
				((PlayerAvatar) avatar).adrenaline.AddBonus(DifficultyParameters.Instance.GetParametersByDifficulty().adrNpcSmash);
				SoundManager.Instance.PlayFx(SndIdInGame.SND_DEAD_EXPLODE);
				MissionEventFactory.DispatchNpcKilledEvent(NpcType.Penguin, NpcKilledEvent.KillType.Smash);
			}
		} else {
			if (avatar.IsPlayer) {
				SoundManager.Instance.PlayRandomFx(SndIdInGame.SND_SMACK_1, SndIdInGame.SND_SMACK_2);
				SoundManager.Instance.PlayFx(SndIdInGame.SND_PENGUIN_DIE);
			}
			avatar.flags.SmackedNpc(avatar.GetSmackDirection(trans));
			ParticleSystemManager.Instance.PlaySideImpact(trans.position, Vector3.Normalize(avatar.trans.position - trans.position));
			
			EnableRagdoll();
			// Stops the thrown penguin from colliding with the avatar that hit it. The call is
			// skipped while the avatar's collider is disabled or its object is inactive.
			if (avatar.collider.enabled && avatar.gameObject.activeInHierarchy) {
				Physics.IgnoreCollision(avatar.collider, sphereCollider);
			}
			// An avatar moving at (10, 0, 0) throws the penguin at (15, 10, 0). The spin has a
			// random, upward-biased axis and a rate of 0.4 times the avatar's speed, allowed up to
			// 50 rad/s.
			rb.velocity = avatar.physics.velocity * 1.5f + Vector3.up * 10;
			rb.angularVelocity = Vector3.Normalize(Random.insideUnitSphere + Vector3.up) * avatar.physics.velocity.magnitude * 0.4f;
			rb.angularDrag = 0.01f;
			rb.SetMaxAngularVelocity(50);
			
			SwitchState(PenguinState.Dead);
			if (avatar.IsPlayer) {
				MissionEventFactory.DispatchNpcKilledEvent(NpcType.Penguin, NpcKilledEvent.KillType.Hit);
			}
		} 
		if (avatar.IsPlayer) {
			MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().LightCameraShake(0.5f);
			DispatchItemDestroyedEvent();
		}
	}
	
	private void DisableRagdoll() {
		// Destroy takes effect after the current update loop, so the fields are cleared now and a
		// later EnableRagdoll adds fresh components.
		if (sphereCollider) {
			GameObject.Destroy(sphereCollider);
			sphereCollider = null;
		}
		if (rb) {
			GameObject.Destroy(rb);
			rb = null;
		}
	}
	
	private void EnableRagdoll() {
		if (!sphereCollider) {
			sphereCollider = gameObject.AddComponent<SphereCollider>();
			sphereCollider.center = new Vector3(0, 1, 0);
			sphereCollider.radius = 1;
		}
		if (!rb) {
			rb = gameObject.AddComponent<Rigidbody>();
		}
	}	
	
	bool Smashed(Avatar avatar) {
		Vector3 velocity = avatar.physics.velocity;
		Vector3 diff = avatar.trans.position - trans.position;
		
		if (avatar.avatarStateMachine.GetCurrentState() == ActionCode.STOMPING) {
			return true;
		}
		// Stomping always smashes. Otherwise the avatar must be within 0.5 on both x and z, more
		// than 0.5 above, and falling faster than 5. For example, 0.3 and 0.2 off and 1 above at
		// -8 smashes, while the same at -3 knocks it over.
		return Mathf.Abs(diff.x) < 0.5f && Mathf.Abs(diff.z) < 0.5f && 
			   diff.y > 0.5f && velocity.y < -5;
	}
	
	void UpdateAnimator() {
		penguinAnimator.SetWalking(walking, minDelayBetweenWalks);

	}	
}
