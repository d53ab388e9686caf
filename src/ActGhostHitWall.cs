/*
 * Wall-hit state for ghost avatars that only plays feedback on entry. With a collider in front
 * near the head, it spawns a hit-wall particle effect facing back along the avatar and plays the
 * wall-hit sound at the ghost; otherwise it plays the trip sound.
 */
using UnityEngine;


public class ActGhostHitWall : IAction
{
	public ActGhostHitWall(Avatar avatar) : base(avatar, ActionCode.HIT_WALL){}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		if (physics.IsColliderInFrontNearHead())
		{
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayHitWall(avatar.transform.position, -avatar.transform.forward, false);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_HIT_WALL, avatar.trans);
		}
		else
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_HIT_WALL_TRIP, avatar.trans);
		}
	}
	
	public override void GetOut()
	{
		
	}
	
	public override void Update (float dt)
	{
	}
}
