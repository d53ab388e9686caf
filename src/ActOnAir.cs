/*
 * Airborne state: Update moves the avatar through the air each frame, and GetOut plays an
 * easy-landing sound for the player when the next state is NONE or SPRINTING.
 */
using UnityEngine;

public class ActOnAir : IAction
{
	public ActOnAir(Avatar avatar)
		: base(avatar, ActionCode.ON_AIR)
	{
	}

	public override bool CanGetIn()
	{
		return true;
	}

	public override void GetIn(params object[] list)
	{
	}

	public override void GetOut()
	{
		if (stateMahcine.GetNextActionState() == ActionCode.NONE || stateMahcine.GetNextActionState() == ActionCode.SPRINTING)
		{
			if (avatar.IsPlayer)
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_LAND_EASY);
			}
		}
	}

	public override void Update(float dt)
	{
		physics.MoveAvatarOnAir(dt);
	}
}
