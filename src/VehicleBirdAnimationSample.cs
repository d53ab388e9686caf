/*
 * Holds the three offsets VehicleBird adds to its base track position.
 */
using UnityEngine;

public class VehicleBirdAnimationSample : MonoBehaviour
{
	public float lateralDistance;
	public float forwardDistance;
	public float heightDistance;
}
