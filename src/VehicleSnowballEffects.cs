/*
 * Plays a snow splash in front of the player on the frame a snowball jump ends.
 */
using UnityEngine;

public class VehicleSnowballEffects : MonoBehaviour
{
    private bool jumping;

    void Update()
    {
        if (!CharHelper.GetAvatar())
            return;
        bool newJumping = CharHelper.GetAvatar().avatarStateMachine.GetCurrentState() == ActionCode.SNOWBALL_JUMPING;
        // Fires only on the change from jumping to not jumping, 2.5 units ahead and 1 unit up.
        if (!newJumping && jumping)
        {
            MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayMediumSnowSplash(transform.position + CharHelper.GetAvatar().trans.forward * 2.5f + Vector3.up * 1.0f, true);
        }

        jumping = newJumping;
    }
}
