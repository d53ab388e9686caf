/*
 * Spins a wrecking ball about its parent's up axis as a function of race time. When an avatar hits
 * it, it sets that avatar's ragdoll push and spin.
 */
using UnityEngine;

public class ItemTrapWreckBall : Item {
	public Transform ball;
	
	[DataSerializable]
	private float rotationSpeed = 500;
	[DataSerializable]
	private bool randomizeStart = false;
	
	private float angleOffset;
	private Quaternion startingRotation;
	
	public override void Awake() {
		base.Awake();
		startingRotation = ball.localRotation;
	}
	
	protected override void OnInit() {
        base.OnInit();
		angleOffset = 0;
		if (randomizeStart) {
			// Random.value is in [0, 1], so with the default speed of 500 the offset is up to 500
			// degrees.
			angleOffset += Random.value * rotationSpeed;
		}
		UpdateTrapRotation();
	}
	
	public void Update() {
		if (PauseManager.Pause) {
			return;
		}	
		UpdateTrapRotation();
		
		this.PlayFxLoopIfPlayerClose(SndIdInGame.SND_WRECKBALL_LOOP, 100);
	}
	
	void UpdateTrapRotation() {
		// rotationSpeed is in degrees per second of race time, applied on top of the pose captured
		// in Awake.
		float angle = angleOffset + GameLogic.RaceTime * rotationSpeed;
		ball.localRotation = Quaternion.AngleAxis(angle, Vector3.up) * startingRotation;
	}

	public override void LoadDefaultParameters() {
		rotationSpeed = 500;
		randomizeStart = false;
	}
	
    public override void Serialize(DataSerializer dataSerializer) {
        dataSerializer.Serialize("rotationSpeed", ref rotationSpeed);
        dataSerializer.Serialize("randomizeStart", ref randomizeStart);
	}
	
	protected override void OnHitByAvatar(Avatar avatar, Collider collider) {
		// Pushes the avatar against the hit collider's up axis and upward, and spins it around its
		// own right axis.
		avatar.flags.ragdollImpactForce = collider.transform.up * -20 + Vector3.up * 15;
		avatar.flags.ragdollImpactAngularVelocity = avatar.trans.right * 1000000;
	}
	
	protected override void OnRandomizeAttributes(RandomGenerator rnd) {
		rotationSpeed = rnd.Range(400f, 600f);
	}
}
