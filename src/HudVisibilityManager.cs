/*
 * Drives HUD transitions from game events. A death plays "GoLifeLost" when the avatar will respawn
 * and "HideHud" otherwise, a respawn plays "ShowHud", and the end of a mob or versus match plays
 * "HideHud". Listeners are added in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class HudVisibilityManager : MonoBehaviour 
{
	void Awake () 
	{
        GameEventDispatcher.AddListener("PlayerDead", OnPlayerDead);
        GameEventDispatcher.AddListener("PlayerRespawn", OnPlayerRespawn);
        GameEventDispatcher.AddListener("mobfinished", OnMobFinished);
        GameEventDispatcher.AddListener("versusfinished", OnVersusFinished);
	}

    void OnDestroy()
    {
        GameEventDispatcher.RemoveListener("PlayerDead", OnPlayerDead);
        GameEventDispatcher.RemoveListener("PlayerRespawn", OnPlayerRespawn);
        GameEventDispatcher.RemoveListener("mobfinished", OnMobFinished);
        GameEventDispatcher.RemoveListener("versusfinished", OnVersusFinished);
    }

    void OnPlayerDead(object sender, GameEvent e)
    {
        // A death after the current mob or versus match has finished is ignored, leaving the HUD
        // to the match-finished handlers.
        if (GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMobFinished) { return; }
        if (GameModeManager.IsAnyVersusMode() && MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusFinished) { return; }

        if (CharHelper.GetAvatar().WillRespawn) {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoLifeLost");
        } else {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("HideHud");
        }
    }

    void OnPlayerRespawn(object sender, GameEvent e) {
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("ShowHud");
    }

    void OnMobFinished(object sender, GameEvent e) {
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("HideHud");
    }

    private void OnVersusFinished(object sender, GameEvent e)
    {
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("HideHud");
    }
}
