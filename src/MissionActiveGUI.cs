/*
 * Fills one mission slot every frame. In Mob mode only index 0 shows the Mob mission; other modes
 * show the active mission at activeMissionIndex.
 */
using UnityEngine;
using Metagame;

public class MissionActiveGUI: MissionGUI
{
	public int activeMissionIndex;

	public override void Update()
	{
		if (GameModeManager.GetMode() == GameMode.Mob)
		{
			if (activeMissionIndex == 0)
			{
				UpdateMission(MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMission);
			}
			else
			{
				UpdateMission(null);
			}
		}
		else
		{
			UpdateMission(MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMission(activeMissionIndex));
		}
		base.Update();
	}
}
