/*
 * Player death state. GetIn removes jetpack and vehicle, plays a sound by death type, records the
 * chunk of death, enables the ragdoll, reports the lost life to both mission managers and
 * registers the score. Update first waits just over DISPATCH_PLAYER_DEAD_TIME and dispatches the
 * dead event once, then counts flags.deadTime and ends the game when no lives remain. Subclasses
 * reuse it under their own action codes.
 */
using UnityEngine;

public class ActPlayerDead : IAction
{
	public const float MIN_SKIP_TIME = 0.5f;

	public const float DEAD_TIME = 2.7f;

	private const float DISPATCH_PLAYER_DEAD_TIME = 0.05f;

	private bool deadTimeExpired;

	private bool playerIsDeadDispatched;

	private float internalTime;

	protected PlayerAvatar player;

	public ActPlayerDead(Avatar avatar)
		: this(avatar, ActionCode.DEAD)
	{
	}

	public ActPlayerDead(Avatar avatar, ActionCode stateName)
		: base(avatar, stateName)
	{
		player = (PlayerAvatar)avatar;
	}

	public override bool CanGetIn()
	{
		return true;
	}

	public override void GetIn(params object[] list)
	{
		player.UnequipJetpack();
		player.UnequipVehicle();
		PlayDeadSound();
		flags.killedOnChunk = physics.lastChunkBelowHitInfo.chunk;
		player.DispatchTravelledDistanceWithoutAccidentEvent();
		player.ragdoll.EnableRagdoll();
		flags.deadTime = 0f;
		deadTimeExpired = false;
		MonoBehaviorSingleton<MissionsManager>.Instance.LifeLost();
		MonoBehaviorSingleton<MobMissionManager>.Instance.LifeLost();
		playerIsDeadDispatched = false;
		internalTime = 0f;
		MonoBehaviorSingletonGUI3D<ButtonUsageReminderGUI>.Instance.Hide();
		MonoBehaviorSingleton<GameLogic>.Instance.RegisterDeathScore(flags.score);
	}

	private void PlayDeadSound()
	{
		// Death types without a case here play no sound.
		switch (avatar.flags.deathType)
		{
		case AvatarDeathType.Cut:
		case AvatarDeathType.KilledByReaper:
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DEAD_CUT);
			break;
		case AvatarDeathType.BluntImpact:
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DEAD_BLUNT_IMPACT);
			break;
		case AvatarDeathType.Impale:
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DEAD_IMPALE);
			break;
		case AvatarDeathType.Explode:
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DEAD_EXPLODE);
			break;
		case AvatarDeathType.Lava:
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DEAD_LAVA);
			break;
		case AvatarDeathType.Acid:
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DEAD_ACID);
			break;
		case AvatarDeathType.FallIntoAbyss:
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_DEAD_FALL_INTO_ABYSS);
			break;
		}
	}

	public override void GetOut()
	{
	}

	public override void Update(float dt)
	{
		// The dispatch delay is measured with Time.deltaTime rather than dt, and Update returns on
		// those frames, so deadTime starts counting only after the dispatch.
		if (!playerIsDeadDispatched)
		{
			if (internalTime > 0.05f)
			{
				playerIsDeadDispatched = true;
				player.DispatchPlayerIsDead();
				internalTime = 0f;
			}
			else
			{
				internalTime += Time.deltaTime;
			}
			return;
		}
		flags.deadTime += dt;
		// Game over happens only outside Mob and versus modes, with no lives left, and once: after
		// 2.7 seconds of deadTime, or on skip once the action has run over 0.5 seconds. With lives
		// left this method never ends the state.
		if (GameModeManager.GetMode() != GameMode.Mob && !GameModeManager.IsAnyVersusMode() && player.inventory.GetLives() <= 0 && !deadTimeExpired && (flags.deadTime > 2.7f || (AvatarInput.IsSkipPressed() && avatar.avatarStateMachine.GetCurrentActionTime() > 0.5f)))
		{
			deadTimeExpired = true;
			MonoBehaviorSingleton<GameLogic>.Instance.EndGame();
		}
	}
}
