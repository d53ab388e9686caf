/*
 * The headlight of the snowmobile: the Light components and the beam and flare renderers under
 * this object. TurnOff switches them all off once and leaves them off; the vehicle calls it every
 * frame after it has been knocked off the avatar, until the wreck is destroyed.
 */
using UnityEngine;

public class SnowmobileLight : MonoBehaviour
{
	private bool turnedOff = false;

	public void TurnOff()
	{
		if (turnedOff)
		{
			return;
		}
		turnedOff = true;

		Light[] lights = GetComponentsInChildren<Light>();
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].enabled = false;
		}

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = false;
		}
	}
}
