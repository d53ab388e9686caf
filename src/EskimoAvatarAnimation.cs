/*
 * Sets the avatar's Animator flags from its state machine on each update and, when enabled, spins
 * the model one full turn around its local X axis during a double jump. The spin angle moves
 * toward 360 degrees at doubleJumpRotationSpeed degrees per second and keeps going after the
 * double jump state ends. Once it reaches 360 degrees, the avatar transform is reset.
 */
using UnityEngine;

public class EskimoAvatarAnimation : AvatarAnimation {
    public Animator avatarAnimator;

    public bool animateDoubleJump;
    public float doubleJumpRotationSpeed = 900;
    private float doubleJumpRotation = 0;
    private bool wasDoubleJumping = false;

	public override void Initialize() {
        base.Initialize();
        // Clears a spin cut short by reinitialization so the model does not keep a partial
        // rotation.
        if (wasDoubleJumping) {
            avatar.ResetAvatarTransform();
            wasDoubleJumping = false;
            doubleJumpRotation = 0;
        }
	}

	public override void UpdateAnimation() {
        ActionCode avatarState = avatar.avatarStateMachine.GetCurrentState();
        avatarAnimator.SetBool("jumping", avatarState == ActionCode.JUMPING || avatarState == ActionCode.DOUBLE_JUMPING);
        avatarAnimator.SetBool("onfloor", avatar.physics.IsOnFloor());
        avatarAnimator.SetBool("dead", avatarState == ActionCode.DEAD);
        if(avatar.Alive && animateDoubleJump) {
            UpdateDoubleJumpAnimation(avatarState);
        }
	}

    private void UpdateDoubleJumpAnimation(ActionCode avatarState) {
        if (avatarState == ActionCode.DOUBLE_JUMPING) {
            // The first double-jump frame only arms the spin, and the rotation starts on the next
            // frame.
            if (!wasDoubleJumping) {
                wasDoubleJumping = true;
            } else {
                // At the default 900 degrees per second a full turn takes 0.4 seconds, about 15
                // degrees per frame at 60 fps.
                doubleJumpRotation = Mathf.MoveTowards(doubleJumpRotation, 360, Time.deltaTime * doubleJumpRotationSpeed);
                avatarGameObjectTransform.localRotation = avatar.avatarGameObjectDefaultRotation * Quaternion.AngleAxis(doubleJumpRotation, Vector3.right);
            }
        } else if(wasDoubleJumping) {
            doubleJumpRotation = Mathf.MoveTowards(doubleJumpRotation, 360, Time.deltaTime * doubleJumpRotationSpeed);
            // MoveTowards clamps exactly to its target, so this equality reliably ends the spin.
            if(doubleJumpRotation == 360) {
                wasDoubleJumping = false;
                doubleJumpRotation = 0;
                avatar.ResetAvatarTransform();
            } else {
                avatarGameObjectTransform.localRotation = avatar.avatarGameObjectDefaultRotation * Quaternion.AngleAxis(doubleJumpRotation, Vector3.right);
            }
        }
    }
}
