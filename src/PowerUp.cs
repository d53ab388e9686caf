/*
 * A spinning pickup: on init it removes any tilt and sets its scale to one so it stands upright at
 * unit size. Each frame it turns rotateTransform, or itself if rotateTransform is not set, about
 * the vertical axis, and it hides itself when the avatar touches it.
 */
using UnityEngine;

public class PowerUp : Item {
	
	public Transform rotateTransform;
	
	public float RotationSpeed = 360f;
	
	protected override void OnInit()
	{
		// Get rotation z and x to be 0;
		Vector3 rot = trans.rotation.eulerAngles;
		if (rot.x != 0 || rot.z != 0) {
			rot.x = 0;
			rot.z = 0;
			trans.rotation = Quaternion.Euler(rot);
		}
		
		Vector3 localScale = trans.localScale;
		if (localScale != Vector3.one) {
			trans.localScale = Vector3.one;
		}
	}
	
	public void Update()
	{
		if (rotateTransform != null) {
			// Turns RotationSpeed degrees per second around the parent's up axis; 360 gives one
			// turn per second.
			rotateTransform.localRotation = Quaternion.AngleAxis(RotationSpeed * Time.deltaTime, Vector3.up) * rotateTransform.localRotation;
		}
		else
		{
			transform.localRotation = Quaternion.AngleAxis(RotationSpeed * Time.deltaTime, Vector3.up) * transform.localRotation;
		}
	}
	protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		gameObject.SetActive(false);
	}
}
