/*
 * Swings one lid part about Axis from its rest rotation until the angle reaches ±Limit. MysteryBox
 * starts it with Open and polls State to see when it is Opened.
 */
using UnityEngine;

public class MysteryBoxPart : MonoBehaviour {
	public float	RotSpeed = 100f;
	public float	Limit = 30f;
	public Vector3	Axis = Vector3.right;
	public enum States {
		Closed,
		Opening,
		Opened
	};

	public States	State;

	private Quaternion	quaternion;
	private float 		angle = 0f;

	private void Awake() {
	}

	private void OnEnable() {
		Reset();
	}

	public void Reset() {
		angle = 0;
		quaternion = Quaternion.identity;
		transform.localRotation = quaternion;
		State = States.Closed;
	}

	public void Open() {
		Reset();

		State = States.Opening;
	}

	private void Update() {
		if(State == States.Opening) {
			// The sign of RotSpeed sets the swing direction, and the angle is clamped to ±Limit.
			// For example, 100 degrees per second with Limit 30 opens in about 0.3 seconds.
			angle += RotSpeed * Time.deltaTime;
			if(Mathf.Abs(angle) >= Limit) {
				if(angle < 0) {
					angle = -Limit;
				} else {
					angle = Limit;
				}
				
				State = States.Opened;
			}
			
			quaternion = Quaternion.AngleAxis(angle, Axis);
			transform.localRotation = quaternion;
		}
	}
}
