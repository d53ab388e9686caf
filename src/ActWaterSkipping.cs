/*
 * Bounces the avatar off water. Entry records the jump press time, sets upward speed to the jump
 * speed and calls the splash helper. Each update moves the avatar through the air.
 */
using UnityEngine;

public class ActWaterSkipping : IAction
{
    public ActWaterSkipping(Avatar avatar) : base(avatar, ActionCode.WATER_SKIPPING)
    {
    }

    public override bool CanGetIn()
    {
        return true;
    }

    public override void GetIn(params object[] list)
    {
        flags.lastJumpStartButtonPressedTime        = avatar.avatarInput.LastJumpPressedTime;
        physics.velocity.y                          = avatar.attributes.JumpSpeed;
        PlayWaterSplashEffect();
    }

    public override void GetOut()
    {
    }

    public override void Update(float dt)
    {
        physics.MoveAvatarOnAir(dt);
    }

    private void PlayWaterSplashEffect()
    {
    }
}
