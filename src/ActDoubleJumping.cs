/*
 * On entry, the second jump adds an impulse along the normal of the last ground hit and plays
 * player feedback. Each Update moves the avatar in the air, and leaving into no action or
 * sprinting plays a landing sound.
 */
using UnityEngine;


public class ActDoubleJumping : IAction
{
	public ActDoubleJumping(Avatar avatar) : base(avatar, ActionCode.DOUBLE_JUMPING){}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		// Cancels any downward speed first so falling does not eat the impulse; the final upward
		// speed is capped at twice SecondJumpSpeed, e.g. 8 caps y at 16.
		physics.velocity.y = Mathf.Max(physics.velocity.y, 0f);
		physics.velocity += physics.lastChunkBelowHitInfo.hitNormal * attributes.SecondJumpSpeed;
		physics.velocity.y = Mathf.Min(physics.velocity.y, avatar.attributes.SecondJumpSpeed * 2f);
		if (avatar.IsPlayer)
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DOUBLE_JUMP);
			MissionEventFactory.DispatchMissionEvent("actiondoublejump", 1);
		}
	}
	
	public override void GetOut()
	{
		if ((stateMahcine.GetNextActionState() == ActionCode.NONE)
			|| (stateMahcine.GetNextActionState() == ActionCode.SPRINTING))
		{
			if (avatar.IsPlayer)
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_LAND_EASY);
			}
		}
	}
	
	public override void Update (float dt)
	{
		physics.MoveAvatarOnAir(dt);
	}
}
