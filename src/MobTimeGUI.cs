/*
 * Shows an mm:ss countdown for timed Mob runs, taken from the Mob's time limit or from a timed
 * bomb's remaining time. Show arms the display only when the current Mob has one of these. Update
 * then keeps the panel out while PlayTime is under 4 or the avatar is dead. The text is redrawn
 * only when the whole second changes.
 */
using UnityEngine;

public class MobTimeGUI : MonoBehaviorSingletonGUI3D<MobTimeGUI>
{
	public GUI3DTransition transition;
	public GUI3DText text;

	private bool showing;
	private int lastShowTime = -1;

	public void OnEnable()
	{
		if (GameModeManager.GetMode() == GameMode.Mob)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	public void Update()
	{
		if (showing)
		{
			if (GameLogic.PlayTime < 4 || !CharHelper.GetAvatarAlive())
			{
				transition.StartOutroTransition();
			}
			else
			{
				transition.StartIntroTransition();
				UpdateTime();
			}
		}
	}

	private void UpdateTime()
	{
		int time = 0;

		// A positive MaxTime takes priority over the bomb timer. With neither, time stays 0.
		if (MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.MaxTime > 0)
		{
			time = Mathf.CeilToInt(MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.MaxTime - GameLogic.PlayTime);
		}
		else if (MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.BombType == FredMobBombType.TIMED_BOMB_MISSION)
		{
			time = Mathf.CeilToInt(MonoBehaviorSingleton<MobMissionManager>.Instance.BombRemainingTime);
		}

		if (time < 0)
		{
			time = 0;
		}

		if (time != lastShowTime)
		{
			lastShowTime = time;
			// The time is rounded up and then split: 125.3 left gives 126, shown as 02:06.
			text.Text = string.Format("{0:00}:{1:00}", time / 60, time % 60);
		}
	}

	public void Show()
	{
		if (GameModeManager.GetMode() == GameMode.Mob)
		{
			if (MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.MaxTime > 0
				|| MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.BombType == FredMobBombType.TIMED_BOMB_MISSION)
			{
				showing = true;
				transition.StartIntroTransition();
			}
		}
	}

	public void Hide()
	{
		showing = false;
		transition.StartOutroTransition();
	}
}
