/*
 * Portal exit: GetIn exits the portal on the track manager, flashes white, restores lighting and
 * swaps the portal coin display for the regular in-game GUI; Update counts portalTime, and GetOut
 * grants invulnerability for PortalExitInvulnerabilityTime.
 */
using UnityEngine;

public class ActPortalExit : IAction
{
	public const float TRANSITION_TIME = 0.01f;

	private float time;

	public ActPortalExit(Avatar avatar)
		: base(avatar, ActionCode.PORTAL_EXIT)
	{
	}

	public override bool CanGetIn()
	{
		return true;
	}

	public override void GetIn(params object[] list)
	{
		flags.portalTime = 0f;
		MonoBehaviorSingleton<TrackManager>.Instance.ExitPortal();
		flags.PortalExitHitHandled();
		MonoBehaviorSingleton<FlashFX>.Instance.StartOverlay(Color.white, 0.5f);
		MonoBehaviorSingleton<LightingManager>.Instance.Reset();
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_PORTAL_ENTER);
		// The GUI swap happens only when the portal coins GUI instance exists.
		if (MonoBehaviorSingletonGUI3D<PortalCollectedCoinsGUI>.Instance != null)
		{
			MonoBehaviorSingletonGUI3D<ScoreGUI>.Instance.Show();
			MobMissionInGameGUI.Instance.Show();
			MonoBehaviorSingletonGUI3D<MobTimeGUI>.Instance.Show();
			MonoBehaviorSingletonGUI3D<PortalCollectedCoinsGUI>.Instance.Hide();
		}
	}

	public override void GetOut()
	{
		flags.SetDamageInvulnerabilityTime(attributes.PortalExitInvulnerabilityTime);
	}

	public override void Update(float dt)
	{
		flags.portalTime += dt;
	}
}
