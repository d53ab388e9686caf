/* The point where a rolling snowball touches the snow: it stays under the ball, unrolled, facing
 * the way the rider goes, so the trail hanging on it lies flat on the track. */
using UnityEngine;

public class SnowTrailTarget : MonoBehaviour
{
	public float groundOffset = 1f;
	public ParticleSystem trail;

	private Transform ball;
	private Avatar avatar;

	public void Awake()
	{
		ball = transform.parent;
	}

	public void LateUpdate()
	{
		if (!ball)
		{
			return;
		}
		if (!avatar)
		{
			avatar = ball.GetComponentInParent<Avatar>();
		}
		Vector3 up = Vector3.up;
		Vector3 forward = ball.forward;
		if (avatar && avatar.trans)
		{
			up = avatar.trans.up;
			forward = avatar.trans.forward;
		}
		transform.position = ball.position - up * groundOffset;
		transform.rotation = Quaternion.LookRotation(forward, up);
		if (trail)
		{
			trail.enableEmission = avatar && avatar.physics != null && avatar.physics.IsOnFloor();
		}
	}
}
