/*
 * Drives a downward stomp. Entry records the jump origin and press time, zeroes any upward speed
 * and pushes the avatar along the negative floor normal. Each update moves it through the air and
 * keeps the highest Y reached.
 */
using UnityEngine;

public class ActStompingFake : IAction
{
    private float		maxDistance;

    public ActStompingFake(Avatar avatar) : this(avatar, ActionCode.FAKE_STOMPING)
    {
    }

    public ActStompingFake(Avatar avatar, ActionCode code) : base(avatar, code)
    {
    }

	public override bool CanGetIn()
	{
		return true;
	}

    public override void GetIn(params object[] list)
	{
		flags.jumpFromPosition					= avatar.trans.position;
		flags.lastJumpStartButtonPressedTime	= avatar.avatarInput.LastJumpPressedTime;

		if (physics.velocity.y > 0)
        {
			physics.velocity.y 		= 0;
        }
		
		// With floor normal (0,1,0) and jump speed 10, vertical speed drops by 10.
		physics.velocity			-= physics.lastChunkBelowHitInfo.hitNormal * avatar.attributes.JumpSpeed;
		maxDistance					= avatar.trans.position.y;
	}

	public override void GetOut()
	{
	}

	public override void Update(float dt)
	{
		physics.MoveAvatarOnAir(dt);
		maxDistance = Mathf.Max(maxDistance, avatar.trans.position.y);		
	}
}
