/*
 * Shows the player's level and missions on the first Update after each enable. It picks the
 * LevelBar whose star count equals the XP slots for the current level and replays its intro
 * transitions. It lights stars up to the current XP and updates one MissionGUI per active mission
 * slot.
 */
using UnityEngine;
using System;

public class LevelStatus : MonoBehaviour
{
	/// <summary>
	/// One layout per XP slot count. Stars and DisabledStars are indexed together, one pair per
	/// slot.
	/// </summary>
	[Serializable]
	public class LevelBar
	{
		public GUI3DTransition LevelBarPanel;
		public GUI3DTransition LevelTextPanel;
		public GUI3DObject[] Stars;
		public GUI3DObject[] DisabledStars;
		public GUI3DText Level;
	}
	
	public MissionGUI[] Missions;

	public LevelBar[] LevelBars; 
	
	private LevelBar currentLevelBar;

	private bool firstUpdate;
	
	private void OnEnable()
	{
		firstUpdate = true;
	}
	
	private void Update()
	{
		if (firstUpdate) {
			firstUpdate = false;
			Reset ();
		}
	}
	
	private void Reset()
	{
		RefreshLevel (LevelUpManager.Instance.CurrentLevel);
		
		if (Missions != null) {
			// Slots with no mission, or with an index beyond the Missions array, are skipped.
			for (int i = 0; i < MissionsManager.Instance.GetActiveMissionsSlotsCount(); i++) {
				Mission mission = MissionsManager.Instance.GetActiveMission (i);
				if (mission != null && i < Missions.Length) {
					Missions [i].UpdateMission (mission);	
				}
			}
		}
	}
	
	/// <summary>
	/// Example: a level with 5 XP slots and xp 3 shows stars 0 to 2 lit and disabled stars 3 and 4.
	/// Both arrays need at least as many entries as there are slots.
	/// </summary>
	private void RefreshStars (int xp, int level)
	{
		for (int i = 0; i < LevelUpManager.GetXPCountForLevel (level); i++) {
			if (i < xp) {
				currentLevelBar.Stars [i].SetVisible (true);
				currentLevelBar.DisabledStars [i].SetVisible (false);
			} else {
				currentLevelBar.Stars [i].SetVisible (false);
				currentLevelBar.DisabledStars [i].SetVisible (true);
			}
		}
	}
	
	private void RefreshLevel (int level)
	{
		int levelXPCount = LevelUpManager.GetXPCountForLevel (level);

		// The bar shown before is reset with StartOnEnable off before a new one is chosen.
		if (currentLevelBar != null) {
			currentLevelBar.LevelBarPanel.StartOnEnable = false;
			currentLevelBar.LevelBarPanel.Reset ();
		}
		
		for (int i = 0; i < LevelBars.Length; i++) {
			// The first bar with a matching star count wins. If none matches, currentLevelBar
			// keeps the bar chosen before.
			if (LevelBars [i].Stars.Length == levelXPCount) {
				currentLevelBar = LevelBars [i];
				break;
			}
		}
		
		if (currentLevelBar != null) {
			currentLevelBar.LevelBarPanel.StartOnEnable = true;
			currentLevelBar.LevelBarPanel.Reset ();
			currentLevelBar.LevelBarPanel.StartIntroTransition ();
			currentLevelBar.LevelTextPanel.Reset ();
			currentLevelBar.LevelTextPanel.StartIntroTransition (true);
			currentLevelBar.Level.Text = level.ToString ();
		}

		RefreshStars (LevelUpManager.Instance.CurrentXP, level);
	}
}
