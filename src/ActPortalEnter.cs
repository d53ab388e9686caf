/*
 * Portal entry: GetIn clears the portal timer and coin count, tells the track manager to enter the
 * portal, flashes white and resets the reaper; the first Update then sets white default lighting
 * and starts a two-second tint toward it. portalTime keeps counting for as long as the state
 * lasts.
 */
using UnityEngine;

public class ActPortalEnter : IAction
{
	public const float TRANSITION_TIME = 0.01f;

	private float time;

	private bool tinted;

	public ActPortalEnter(Avatar avatar)
		: base(avatar, ActionCode.PORTAL_ENTER)
	{
	}

	public override bool CanGetIn()
	{
		return true;
	}

	public override void GetIn(params object[] list)
	{
		flags.portalTime = 0f;
		flags.collectedCoinsPortal = 0;
		MonoBehaviorSingleton<TrackManager>.Instance.EnterPortal();
		flags.PortalEnterHitHandled();
		// Ensures the lighting change runs only on the first Update after each entry.
		tinted = false;
		MonoBehaviorSingleton<FlashFX>.Instance.StartOverlay(Color.white, 0.5f);
		MonoBehaviorSingleton<ReaperManager>.Instance.Reset();
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_PORTAL_ENTER);
	}

	public override void GetOut()
	{
	}

	public override void Update(float dt)
	{
		flags.portalTime += dt;
		if (!tinted)
		{
			MonoBehaviorSingleton<LightingManager>.Instance.DefaultColor = Color.white;
			MonoBehaviorSingleton<LightingManager>.Instance.DefaultSkyboxColor = Color.white * 0.5f;
			MonoBehaviorSingleton<LightingManager>.Instance.DefaultTerrainColor = Color.white;
			tinted = true;
			MonoBehaviorSingleton<LightingManager>.Instance.TintSceneTowards(MonoBehaviorSingleton<LightingManager>.Instance.DefaultColor, new Color(-1f, -1f, -1f, 0f), MonoBehaviorSingleton<LightingManager>.Instance.DefaultTerrainColor, 2f, Color.white);
		}
	}
}
