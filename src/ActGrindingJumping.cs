/*
 * A jump off a rail that reuses ActJumping and adds a spin. Each Update turns the avatar model
 * about its vertical axis by up to two full turns over ROTATION_TIME of air time, and exit
 * restores the model's default rotation. It also swaps the jump sound for a rail-jump sound that
 * fades out over the spin.
 */
using UnityEngine;


public class ActGrindingJumping : ActJumping
{
	private const float ROTATION_TIME = 0.75f;
	private Transform avatarTransform;
	private SoundChannel soundChannelJump;
	
	public ActGrindingJumping (Avatar avatar) : base(avatar, ActionCode.GRINDING_JUMPING) {}
	
	public override void GetIn(params object[] list)
	{
		base.GetIn(list);
		// This is set after base.GetIn, and both the spin in Update and the reset in GetOut rely
		// on it, so GetIn must run first; GetOut nulls it again.
		this.avatarTransform = this.avatar.avatarGameObject.transform;
	}
	
	protected override void PlayJumpingSound()
	{
		this.soundChannelJump = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_RAIL_JUMP);
		if(this.soundChannelJump != null)
		{
			this.soundChannelJump.FadeOut(ROTATION_TIME, new SoundManagerCallback(this.OnRailJumpFadeOut));
		}
	}
	
	private void OnRailJumpFadeOut()
	{
		// Clearing the channel when its fade ends stops GetOut from fading a channel that has
		// already finished.
		this.soundChannelJump = null;
	}
	
	public override void GetOut ()
	{
		base.GetOut();
		this.avatarTransform.localRotation = avatar.avatarGameObjectDefaultRotation;
		this.avatarTransform = null;
		if(soundChannelJump != null)
		{
			soundChannelJump.FadeOut(0.25f);
		}
	}
	
	public override void Update (float dt)
	{
		base.Update(dt);	
		
		// Example: an airTime of 0.375 is half of 0.75, giving 360 degrees; from 0.75 s on the
		// angle stays at 720, a whole double turn.
		float rotationAmount = Mathf.Clamp(flags.airTime / ROTATION_TIME, 0f, 1f) * 720f;
		this.avatarTransform.localRotation = Quaternion.AngleAxis(rotationAmount, Vector3.up) * avatar.avatarGameObjectDefaultRotation;
	}
}
