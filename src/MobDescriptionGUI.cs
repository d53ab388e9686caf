/*
 * On every enable in Mob mode, copies the current Mob's title and description into the texts.
 * Other modes leave the texts unchanged.
 */
using UnityEngine;

public class MobDescriptionGUI : MonoBehaviour
{
	public GUI3DText MobTitle;
	public GUI3DText MobDescription;

	private void OnEnable()
	{
		UpdateMobData();
	}

	private void UpdateMobData()
	{
		if (GameModeManager.GetMode() == GameMode.Mob)
		{
			MobTitle.Text = MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.DefTitle;
			MobDescription.Text = MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.DefDescription;
		}
	}
}
