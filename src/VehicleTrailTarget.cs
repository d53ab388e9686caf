/* A point of a vehicle model that leaves a trail in the snow: its trail emits while the vehicle is
 * on a rider who is on the floor. PowerUpVehicle removes it from the models it shows. */
using UnityEngine;

public class VehicleTrailTarget : MonoBehaviour
{
	public ParticleSystem trail;

	private Vehicle vehicle;
	private Avatar avatar;

	public void Update()
	{
		if (!vehicle)
		{
			vehicle = GetComponentInParent<Vehicle>();
		}
		if (!avatar || avatar.ActiveVehicle != vehicle)
		{
			avatar = vehicle ? vehicle.GetComponentInParent<Avatar>() : null;
		}
		bool emit = vehicle && vehicle.IsOnAvatar && avatar && avatar.physics != null && avatar.physics.IsOnFloor();
		if (trail)
		{
			trail.enableEmission = emit;
		}
	}
}
