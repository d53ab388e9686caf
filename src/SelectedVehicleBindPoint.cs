/*
 * Serializable local offset, defaulting to zero position and unit scale.
 */
using UnityEngine;

[System.Serializable]
public class SelectedVehicleBindPoint
{
	public Vector3 localPosition	= Vector3.zero;
	public Quaternion localRotation;
	public Vector3	localScale		= Vector3.one;
}
