/*
 * On entry, braking resets the braking timer and direction, and plays a brake sound for the player
 * when normalized speed is above two thirds. Each Update adds to the braking time and runs the
 * physics braking movement.
 */
using UnityEngine;


public class ActBraking : IAction
{
	public ActBraking(Avatar avatar) : base(avatar, ActionCode.BRAKING){}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		flags.brakingTime = 0f;
		flags.brakingDirection = 0f;
		
		if (avatar.IsPlayer)
		{
			if (physics.GetNormalizedSpeed() > 0.66f)
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_BRAKE);
			}
		}
	}
	
	public override void GetOut()
	{
	}
	
	public override void Update (float dt)
	{
		flags.brakingTime += dt;
		physics.MoveAvatarBraking(dt);
	}
}
