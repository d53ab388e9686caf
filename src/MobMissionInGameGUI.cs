/*
 * Shows the current Mob mission in a panel that slides in when enabled in Mob mode and slides out
 * in other modes.
 */
using UnityEngine;

public class MobMissionInGameGUI : MissionGUI, IGUI3DInit
{
	private static MobMissionInGameGUI instance;

	public GUI3DTransition transition;

	public void GUI3DInit()
	{
		instance = this;
	}

	public void GUI3DDestroy()
	{
		instance = null;
	}

	public static MobMissionInGameGUI Instance
	{
		get { return instance;}
	}

	public override void Awake()
	{
		base.Awake();

		// Awake and GUI3DInit both set the static instance, and GUI3DDestroy clears it.
		instance = this;
	}

	public void OnEnable()
	{
		if (GameModeManager.GetMode() == GameMode.Mob)
		{
			UpdateMission(MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMission);
			Show();
		}
		else
		{
			Hide();
		}
	}

	public override void Update()
	{
		// While the panel is hidden, the base progress refresh is skipped.
		if(transition.CurrentState != GUI3DTransition.States.Hide)
		{
			base.Update();
		}
	}

	public void Show()
	{
		if (GameModeManager.GetMode() == GameMode.Mob)
		{
			transition.StartIntroTransition();
		}
	}

	public void Hide()
	{
		transition.StartOutroTransition();
	}
}
