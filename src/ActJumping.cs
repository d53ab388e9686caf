/*
 * Jump state: GetIn records where and when the jump started and adds a launch impulse along the
 * surface normal below the avatar, Update moves it through the air, and GetOut plays an
 * easy-landing sound for the player only when the next state is NONE or SPRINTING.
 */
using UnityEngine;

public class ActJumping : IAction
{
	public ActJumping(Avatar avatar)
		: this(avatar, ActionCode.JUMPING)
	{
	}

	public ActJumping(Avatar avatar, ActionCode code)
		: base(avatar, code)
	{
	}

	public override bool CanGetIn()
	{
		return true;
	}

	public override void GetIn(params object[] list)
	{
		flags.jumpFromPosition = avatar.trans.position;
		flags.lastJumpStartButtonPressedTime = avatar.avatarInput.LastJumpPressedTime;
		// Clearing downward speed first lets a jump while falling still launch upward; the result
		// is capped at twice JumpSpeed. Example: JumpSpeed 10 on flat ground while falling gives y
		// = 0 + 10 = 10.
		physics.velocity.y = Mathf.Max(physics.velocity.y, 0f);
		physics.velocity += physics.lastChunkBelowHitInfo.hitNormal * avatar.attributes.JumpSpeed;
		physics.velocity.y = Mathf.Min(physics.velocity.y, avatar.attributes.JumpSpeed * 2f);
		if (avatar.IsPlayer)
		{
			PlayJumpingSound();
			MissionEventFactory.DispatchMissionEvent("actionjump", 1);
		}
	}

	/// <summary>
	/// Virtual so subclasses can play a different sound.
	/// </summary>
	protected virtual void PlayJumpingSound()
	{
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_JUMP);
	}

	public override void GetOut()
	{
		if (stateMahcine.GetNextActionState() == ActionCode.NONE || stateMahcine.GetNextActionState() == ActionCode.SPRINTING)
		{
			if (avatar.IsPlayer)
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_LAND_EASY);
			}
		}
	}

	public override void Update(float dt)
	{
		physics.MoveAvatarOnAir(dt);
	}
}
