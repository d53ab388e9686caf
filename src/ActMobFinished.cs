/*
 * Holds an avatar after a mob run ends: player movement input is ignored, and the avatar keeps
 * moving under physics only while within 150 units of the camera.
 */
using UnityEngine;
public class ActMobFinished : IAction
{
	const float MAX_CAMERA_DISTANCE = 150;
	
	public ActMobFinished (Avatar avatar) : base (avatar, ActionCode.MOB_FINISHED)  { }
	
	public override bool CanGetIn ()
	{
		return true;
	}
	
	public override void GetIn (params object [] list)
	{
		if (avatar.avatarInput is PlayerAvatarInput) {
			((PlayerAvatarInput)avatar.avatarInput).ignoreMovementInput = true;
		}
	}
	
	public override void GetOut ()
	{

	}		
	
	public override void Update (float dt)
	{
		// Avatars farther from the camera stay frozen in place.
		if ((MonoBehaviorSingleton<CameraFollowPlayer>.Instance.transform.position-avatar.trans.position).magnitude < MAX_CAMERA_DISTANCE) {
			if (physics.IsOnFloor ()) {
				physics.MoveAvatarOnFloor (dt);
			} else {
				physics.MoveAvatarOnAir (dt);
			}
		}
	}
}
