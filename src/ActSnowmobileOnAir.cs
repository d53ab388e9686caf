/*
 * Snowmobile airborne state: each update runs the snowmobile step, air movement and the pitch
 * tilt.
 */
using UnityEngine;

public class ActSnowmobileOnAir : ActSnowmobile
{ 
	public ActSnowmobileOnAir(Avatar avatar) : base(avatar, ActionCode.SNOWMOBILE_ON_AIR){		
    }

	public override void Update(float dt)
	{
		base.Update(dt);
		physics.MoveAvatarOnAir(dt);
		UpdatePitchRotationOnAir(dt);
	}
}
