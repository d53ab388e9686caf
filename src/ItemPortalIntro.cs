/*
 * When a PlayerAvatar hits it, it deactivates itself and reports a portal enter.
 */
using UnityEngine;

public class ItemPortalIntro : Item
{
	protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		if (avatar is PlayerAvatar)
		{
			gameObject.SetActive(false);
			avatar.flags.PortalEnterHit();
		}
	}
}
