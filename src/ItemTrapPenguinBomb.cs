/*
 * Runs a penguin bomb that wanders until the living player comes within followPlayerDistance. It
 * then stops, shows a warning effect and keeps turning to face the player. Any avatar hit moves it
 * to Explode and sets that avatar's explosion death and ragdoll push; the next unpaused Update
 * plays the blast and deactivates the object. OnInit copies explodingDistance into the collision
 * receiver's radius.
 */
using UnityEngine;

public class ItemTrapPenguinBomb : ItemWalkInsideRadius {
	enum PenguinState {
		Idle,
		PlayerClose,
		Explode,
		PostExplode
	}
	
	public PenguinAnimation penguinAnimator;
	public PlayerCollisionReceiver playerCollisionReceiver;
	
	public float minTimeBetweenIdleSounds = 8.0f;
	public float maxTimeBetweenIdleSounds = 16.0f;
	private float nextIdleSound;		

	[DataSerializable]
	private float followPlayerDistance;
	[DataSerializable]
	private float explodingDistance;
	
	private PenguinState state;
	
	private PlayerAvatar player;	
	
	public override void Serialize(DataSerializer dataSerializer) {
		base.Serialize(dataSerializer);
		dataSerializer.Serialize("followPlayerDistance", ref followPlayerDistance);
		dataSerializer.Serialize("explodingDistance", ref explodingDistance);
	}
	
	public override void LoadDefaultParameters() {
		base.LoadDefaultParameters();
		followPlayerDistance = 70;
		explodingDistance = 1;
	}	
	
	protected override void OnInit() {
		base.OnInit();
		player = CharHelper.GetAvatar();
		playerCollisionReceiver.radius = explodingDistance;
		nextIdleSound = Random.Range(minTimeBetweenIdleSounds, maxTimeBetweenIdleSounds);
	}
	protected override void OnReset() {
    	base.OnReset();
    	SwitchState(PenguinState.Idle);
		ParticleSystemManager.Instance.StopNPCWarningEffect(trans);
	}	
	
	void SwitchState(PenguinState newState) {
		if (newState != state) {
			state = newState;
		}
	}
	
	public override void Update() {
		if (PauseManager.Pause) {
			return;
		}		
		if (player == null) {
			return;
		}
		// The squared distance avoids a square root and is compared with followPlayerDistance
		// squared, which is 4900 for the default 70.
		float distanceToPlayerSqr = (player.trans.position - trans.position).sqrMagnitude;
		

		bool playerAlive = player.Alive;


		switch (state) {
        case PenguinState.Idle:
			UpdateWalkInsideRadius();
			if (playerAlive && distanceToPlayerSqr < followPlayerDistance * followPlayerDistance) {
				StopWalking();
				SoundManager.Instance.PlayFx(SndIdInGame.SND_PENGUIN_FOLLOW, trans.position);
				SwitchState(PenguinState.PlayerClose);
				ParticleSystemManager.Instance.PlayNPCWarningEffect(trans, Vector3.up * 0.75f);
			} else {
				nextIdleSound -= Time.deltaTime;
				if (nextIdleSound <= 0) {
					nextIdleSound = Random.Range(minTimeBetweenIdleSounds, maxTimeBetweenIdleSounds);
					SoundManager.Instance.PlayRandomFx(new SndIdInGame[] { SndIdInGame.SND_PENGUIN_IDLE1, SndIdInGame.SND_PENGUIN_IDLE2 }, trans.position);
				}
			}
            break;
       
        // Nothing in Update leaves this state; only OnHitByAvatar moves it on to Explode.
        case PenguinState.PlayerClose:
        	RotateToPlayer();
		break;
        
        // This state runs for one frame: Explode deactivates the object, and the switch to
        // PostExplode keeps OnHitByAvatar from starting the blast again.
        case PenguinState.Explode:
		  	Explode();
			ParticleSystemManager.Instance.StopNPCWarningEffect(trans);
			SwitchState(PenguinState.PostExplode);
		break;
        
        case PenguinState.PostExplode:	
			RotateToPlayer();
		break;
		}			
		UpdateAnimator();
	}
	
	protected override void OnHitByAvatar(Avatar avatar, Collider collider) {
		if (state == PenguinState.Explode || state == PenguinState.PostExplode) {
			return;
		}
		SwitchState(PenguinState.Explode);
		avatar.flags.deathType = AvatarDeathType.Explode;
		// For an avatar 1 unit east of the penguin and facing north, the push is (15, 5, 5): 15
		// away from the penguin, 5 up and 5 along the avatar's facing.
		avatar.flags.ragdollImpactForce = (avatar.trans.position - trans.position).normalized * 15 + Vector3.up * 5 + avatar.trans.forward * 5;
		avatar.flags.ragdollImpactAngularVelocity = Vector3.up * 20;
	}
	
	void UpdateAnimator() {
		penguinAnimator.SetWalking(walking, minDelayBetweenWalks);
	}	
	
	void RotateToPlayer() {
		Vector3 toPlayer = player.trans.position - trans.position;
		// Flattening keeps the turn to yaw only. If the player is straight above, Normalize leaves
		// a zero vector and the check skips LookRotation; otherwise the step passed in is 180
		// times the frame time.
		toPlayer.y = 0;
		toPlayer.Normalize();
		if (toPlayer.magnitude > 0.1f) {
			Quaternion toRotation = Quaternion.LookRotation(toPlayer, Vector3.up);
			trans.rotation = MathUtils.RotateTowards(trans.rotation, toRotation, Time.deltaTime * 180.0f);
		}
	}
	
	void Explode() {
		ParticleSystemManager.Instance.PlayExplosion(trans.position);
		ParticleSystemManager.Instance.PlayBloodExplosionWithoutSplat(trans.position);
		MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().HeavyCameraShake(0.5f);
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Red marks the exploding radius and blue marks the follow radius.
	/// </summary>
	public override void OnDrawGizmosSelected() {
		base.OnDrawGizmosSelected();
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, explodingDistance);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, followPlayerDistance);
	}
}
