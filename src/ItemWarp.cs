/*
 * Shifted by spawnOffset on init. A player hit starts a warp, with the distance taken from a shop
 * upgrade value (default 1.5) and the speed from this item.
 */
using UnityEngine;

public class ItemWarp : Item
{
	public float speed = 1000;
	public Vector3 spawnOffset;
	private ItemInfo shopItem;
	
	protected override void OnInit()
	{
		base.OnInit();
		trans.position = trans.position + spawnOffset;
	}

	protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		// Read for every avatar, but used only for a player.
		float warpDistance = MonoBehaviorSingletonCreate<Shop>.Instance.GetItemUpgradeVal(105, 1.5f);
		if(avatar.IsPlayer)
		{
			avatar.flags.WarpHit(warpDistance, speed, false);
		}
	}
}
