/*
 * Spins an object about Axis at Speed degrees per second of GUI time, keeping angle within 0–360.
 * RotateTo makes it stop exactly on a target angle; RotateFree and OnEnable resume spinning at the
 * speed set in the Inspector.
 */
using UnityEngine;

public class RotateGUI : MonoBehaviour {
	public float	Speed = 100f;
	public Vector3	Axis = Vector3.forward;
	public float	angle;

	private float	origSpeed;
	private bool	freeRot = true;
	private float	toAngle = 0f;
	private bool	greater = false;

	private void Awake() {
		origSpeed = Speed;
	}

	public void RotateFree() {
		freeRot = true;
		Speed = origSpeed;
	}

	public void RotateTo(float angle) {
		RotateTo(angle, Speed);
	}

	public void RotateTo(float angle, float newSpeed) {
		freeRot = false;
		toAngle = angle;
		Speed = newSpeed;
		
		// If the angle is already past the target in the direction of travel, the rotation must
		// wrap around before it can stop; greater records this.
		if((Speed > 0f && this.angle > toAngle) || (Speed < 0f && this.angle < toAngle)) {
			greater = true;
		}
	}

	void OnEnable() {
		angle = 0;
		toAngle = 0;

		freeRot = true;
		Speed = origSpeed;
	}

	void Update() {
		angle += Speed * MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;

		// Wrapping lands on exactly 0 or 360, dropping any overshoot.
		if(angle < 0) {
			angle = 360;
		}
		if(angle > 360) {
			angle = 0;
		}

		if(!freeRot) {
			if(greater) {
				// For example, at 300 degrees turning forward towards 90, the wrap to 0 puts the
				// angle below 90, which clears greater. The rotation then stops at 90.
				if(Speed > 0f && angle < toAngle || Speed < 0f && angle > toAngle) {
					greater = false;
				}
			} else if(Speed > 0f && angle >= toAngle || Speed < 0f && angle <= toAngle) {
				Speed = 0;
				angle = toAngle;
			}
		}

		transform.localRotation = Quaternion.AngleAxis(angle, Axis);
	}
}
