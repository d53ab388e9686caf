/* A blood smear: a splat that starts where the body first hit the floor and stretches along the
 * floor to the point the body has slid to, keeping its start end in place. */
using UnityEngine;

public class StretchableBloodSplat : BloodSplat
{
	private Vector3 startPoint;

	public override void Start()
	{
		startPoint = transform.position;
		base.Start();
	}

	public override void Stretch(Vector3 size, Vector3 point)
	{
		Vector3 along = point - startPoint;
		if (along.sqrMagnitude > 0.0001f)
		{
			transform.position = startPoint + along * 0.5f;
			transform.LookAt(point, transform.up);
		}
		base.Stretch(size, point);
	}
}
