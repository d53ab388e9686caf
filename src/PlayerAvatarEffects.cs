/* The effects container CharBuilder hangs under a rider's snowboard: the coin pick-up burst and the
 * magnet pulse. Initialize finds them among its children when the prefab left them unset and
 * puts the magnet pulse away until the magnet plays it. */
using UnityEngine;

public class PlayerAvatarEffects : MonoBehaviour
{
	[HideInInspector]
	public Avatar avatar;

	public CoinPickupEffect coinFX;
	public MagnetParticleEffect magnetFX;

	public void Initialize()
	{
		if (!coinFX)
		{
			coinFX = GetComponentInChildren<CoinPickupEffect>();
		}
		if (!magnetFX)
		{
			magnetFX = GetComponentInChildren<MagnetParticleEffect>();
		}
		if (magnetFX)
		{
			magnetFX.gameObject.SetActive(false);
		}
	}
}
