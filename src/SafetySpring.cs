/* The safety spring's effect (ParticleSystemManager.safetySpringEffect): while ActSafetySpring has
 * it on, it stays with the player as the spring carries the rider back to the track. */
using UnityEngine;

public class SafetySpring : MonoBehaviour
{
	public Vector3 offset = Vector3.zero;

	public void LateUpdate()
	{
		PlayerAvatar player = CharHelper.GetAvatar();
		if (!player)
		{
			return;
		}
		transform.position = player.trans.position + player.trans.rotation * offset;
		transform.rotation = player.trans.rotation;
	}
}
