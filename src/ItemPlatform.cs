/*
 * On init, removes any x and z rotation so only yaw remains; euler (10, 90, 5) becomes (0, 90, 0).
 */
using UnityEngine;

public class ItemPlatform : Item
{
	protected override void OnInit()
	{
		base.OnInit();
		// Clear x and z rotations
		Vector3 rotation = transform.rotation.eulerAngles;
		if (rotation.x != 0 || rotation.z != 0)
		{
			rotation.x = 0;
			rotation.z = 0;
			transform.rotation = Quaternion.Euler(rotation);
		}
	}
}
