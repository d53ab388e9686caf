/*
 * When an avatar hits it, the item is destroyed. The avatar is made to bounce as if off a wall
 * when it has no current action or is slower than its average speed.
 */
using UnityEngine;

public class ItemBreakable : Item
{
	protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		DestroyByAvatar(avatar);
		if (AvatarShouldBounce(avatar))
		{
			avatar.physics.SetSimulateHitWall();
		}
	}

	private bool AvatarShouldBounce(Avatar avatar)
	{
		ActionCode avatarState = avatar.avatarStateMachine.GetCurrentState();
		if (avatarState == ActionCode.NONE)
		{
			return true;
		}
		if (avatar.physics.GetSpeed() < avatar.physics.GetAverageSpeed())
		{
			return true;
		}
		return false;
	}
}
