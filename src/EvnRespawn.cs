using UnityEngine;

/// <summary>
/// <para>EvnRespawn: returns true if the avatar should be respawn after a death.</para>
/// </summary>
public class EvnRespawn : IEvent {

	public EvnRespawn() : base(EventCode.EVN_RESPAWN) {}

	public override bool Check() {
		return	(GameModeManager.GetMode() != GameMode.Mob || !MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMobFinished) && // We never come back once the mob is finished.
				inventory.GetLives() > 0 && 				// Not enough lives for continue.
				(flags.deadTime > 2.7f || (AvatarInput.IsSkipPressed() && sm.GetCurrentActionTime() > 0.5f));	// Player pressed key after the "R" message.
	}
}
