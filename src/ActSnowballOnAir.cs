using UnityEngine;

/// <summary>
/// Snowball airborne state: each update runs the snowball step, then air movement.
/// </summary>
public class ActSnowballOnAir : ActSnowball
{ 
	public ActSnowballOnAir(Avatar avatar) : base(avatar, ActionCode.SNOWBALL_ON_AIR){		
    }
	
	public override void Update(float dt)
	{
		base.Update(dt);
		physics.MoveAvatarOnAir(dt);
	}
}
