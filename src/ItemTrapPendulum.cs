/*
 * Swings a pendulum as a sine of race time, so its pose depends only on GameLogic.RaceTime and the
 * serialized parameters, not on accumulated frame time. OnInit picks the phase and poses it once,
 * and Update then recomputes the pose on each unpaused frame.
 */
using UnityEngine;

public class ItemTrapPendulum : Item {
	public Transform pendulum;
	
	[DataSerializable]
	private bool randomizeStart = false;	
	[DataSerializable]
	private float startingPosition = 0;
	
	[DataSerializable]
	private float maxAngle = 45;
	[DataSerializable]
	private float frequency = 3;
	
	private float angleOffset;
	private Quaternion startingRotation;
	
	public override void Awake() {
		base.Awake();
		startingRotation = pendulum.localRotation;
	}
	
	protected override void OnInit() {
        base.OnInit();
		if (randomizeStart) {
			angleOffset = Random.value * Mathf.PI * 2;
		} else {
			// startingPosition is measured in half-turns of phase: 0.5 gives π/2, so the sine is 1
			// and the swing starts at +maxAngle.
			angleOffset = startingPosition * Mathf.PI;
		}
		UpdatePendulumRotation();
	}
	
	public void Update() {
		if (PauseManager.Pause) {
			return;
		}	
		UpdatePendulumRotation();
	}

	void UpdatePendulumRotation() {
		// frequency is in radians per second; the default 3 gives one full swing about every 2.1
		// seconds, turned about the parent's forward axis.
		float angle = angleOffset + GameLogic.RaceTime * frequency;
		pendulum.localRotation = Quaternion.AngleAxis(Mathf.Sin(angle) * maxAngle, Vector3.forward) * startingRotation;
	}
	
	public override void LoadDefaultParameters() {
		maxAngle = 45;
		frequency = 3;
		randomizeStart = false;
		startingPosition = 0;
	}
	
    public override void Serialize(DataSerializer dataSerializer) {
        dataSerializer.Serialize("maxAngle", ref maxAngle);
        dataSerializer.Serialize("frequency", ref frequency);
        dataSerializer.Serialize("randomizeStart", ref randomizeStart);
        dataSerializer.Serialize("startingPosition", ref startingPosition);
    }
	
	protected override void OnRandomizeAttributes(RandomGenerator rnd) {
		startingPosition = rnd.value;
	}
}
