/*
 * Slalom braking action. Entry resets the braking timer and records the braking side from the
 * steering input. Update accumulates braking time and moves the avatar with the physics slalom
 * step. Exit clears the side.
 */
using UnityEngine;

public class ActSlaloming : IAction
{	
	public ActSlaloming(Avatar avatar) : base(avatar, ActionCode.SLALOMING)
	{
	}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{		
		flags.brakingTime = 0f;
		// Zero steering input counts as braking to the -1 side.
		if(avatar.avatarInput.HorizontalRotation > 0f)
			flags.brakingDirection = 1f;
		else
			flags.brakingDirection = -1f;
		if(avatar.IsPlayer){
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_BRAKE);
			MissionEventFactory.DispatchMissionEvent("actionslalom",1);
		}
	}
	
	public override void GetOut()
	{
		flags.brakingDirection = 0f;
	}
	
	public override void Update(float dt)
	{
		flags.brakingTime+=dt;
		physics.MoveAvatarSlaloming(dt);
	}
}
