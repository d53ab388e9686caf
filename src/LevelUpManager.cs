/*
 * Tracks the player's level and experience, where each completed mission gives one star of
 * experience. Reset loads the saved level and experience and, during a run, replays one star for
 * every active mission already completed; after that, the mission-completed event adds one star
 * each time. When the stars reach the count the level needs, experience wraps to zero, the level
 * rises and OnLevelUp reports any matching achievement along with the lower ones not yet
 * completed. Save writes level and experience back to game data, raises a level-up event when the
 * stored level changed, and reloads through Reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// this Manager stores highest level, level and star count
/// </summary>
public class LevelUpManager : MonoBehaviorSingleton<LevelUpManager>
{
	public const int Level_Count = 30;
	/// <summary>
	/// Stars needed to leave each level: levels 0 to 5 need 3, levels 6 to 15 need 4, levels 16 to
	/// 24 need 5 and levels 25 to 29 need 6.
	/// </summary>
	private static int[] XPCountPerLevel = new int[Level_Count]{	
		3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4,
		5, 5, 5, 5, 5, 5, 5, 5, 5, 6, 6, 6, 6, 6
	};
	
	public bool InGame = false;

	// Social Bridge
	public string[] achievements;
	/// <summary>
	/// Achievement ids matched by index to achievementLevels; reaching achievementLevels[i] unlocks
	/// achievementsAndroid[i].
	/// </summary>
	public string[] achievementsAndroid;
	public int[] achievementLevels;
	
	private int currentLevel = 0;
	private int currentXP = 0;
	/// <summary>
	/// Level and experience as they were at the last Reset.
	/// </summary>
	private int lastLevel = 0;
	private int lastXP = 0;
	
	private int totalXPEarned = 0;
	
	private DifficultyType unlockedDiff = DifficultyType.Easy;
	
	protected override void Initialize()
	{
		Reset();
	}	
	
	private void OnEnable()
	{
		if(MonoBehaviorSingleton<MissionsManager>.Instance != null)
		{
			// The handler is only attached if the missions manager already exists when this
			// component is enabled.
			MonoBehaviorSingleton<MissionsManager>.Instance.OnMissionCompleted += OnMissionCompleted;
		}
	}
	
	private void OnDisable()
	{
		if(MonoBehaviorSingleton<MissionsManager>.Instance != null)
		{
			MonoBehaviorSingleton<MissionsManager>.Instance.OnMissionCompleted -= OnMissionCompleted;
		}
	}
	
	private void Reset()
	{
		totalXPEarned = 0;
		
		if(GameDataBase<GameData>.Instance != null)
		{
			lastLevel = GameDataBase<GameData>.Instance.Level;
			lastXP = GameDataBase<GameData>.Instance.CurrentXP;
			currentLevel = GameDataBase<GameData>.Instance.Level;
			currentXP = GameDataBase<GameData>.Instance.CurrentXP;
		}
		
		// During a run, missions already completed count again from the saved values, so the
		// current level and experience include this run's stars.
		if(InGame)
		{
			List<Mission> completedMissions = MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMissionsCompleted();
			if(completedMissions != null)
			{
				for(int i = 0; i < completedMissions.Count; i++)
				{
					AddStar();
				}
			}
		}
	}
	
	public static int GetXPCountForLevel(int level)
	{
		if(level < 0 || level >= XPCountPerLevel.Length)
		{
			// Any out-of-range level, including negative ones, uses the last entry, so levels 30
			// and above need 6 stars.
			return XPCountPerLevel[XPCountPerLevel.Length -1]; // last element
		}
		
		return XPCountPerLevel[level];		
	}
	
	
	
	public int XP_Count
	{
		get 
		{ 
			// The threshold comes from currentLevel, so it follows each level up without waiting
			// for the next Reset.
			if(currentLevel < 0 || currentLevel >= XPCountPerLevel.Length)
			{
				return XPCountPerLevel[XPCountPerLevel.Length -1]; // last element
			}
			
			return XPCountPerLevel[currentLevel];		
		}
	}
	
	public int CurrentLevel
	{
		get
		{
			return currentLevel;
		}
	}
	
	public int CurrentXP
	{
		get
		{
			return currentXP;
		}
	}	
	
	public int LastLevel
	{
		get { return lastLevel; }
		set { lastLevel = value; }
	}

	public int LastXP
	{
		get { return lastXP; }
		set { lastXP = value; }
	}
	
	public int TotalXPEarned
	{
		get { return totalXPEarned; }
		set { totalXPEarned = value; }
	}
	
	private void AddStar()
	{
		currentXP++;
		totalXPEarned++;

		// On a level up, experience restarts at zero, and OnLevelUp sees the level that was just
		// reached.
		if(CurrentXP >= XP_Count)
		{
			currentXP = 0;
			currentLevel++;
			
			OnLevelUp();
		}
	}
	
	public void SaveLevel()
	{
		if(GameDataBase<GameData>.Instance.Level != currentLevel)
		{
			GameEventDispatcher.Dispatch(this, new LevelUpEvent(currentLevel));
		}		
		
		// Stores only the level; unlike Save, the experience is not written and the values are not
		// reloaded.
		GameDataBase<GameData>.Instance.Level = currentLevel;
	}
	
	public void Save()
	{
		if(GameDataBase<GameData>.Instance.Level != currentLevel)
		{
			GameEventDispatcher.Dispatch(this, new LevelUpEvent(currentLevel));
		}		
		
		GameDataBase<GameData>.Instance.CurrentXP = currentXP;
		GameDataBase<GameData>.Instance.Level = currentLevel;
		
		if(MonoBehaviorSingleton<MissionsManager>.IsAvailable())
		{
			MonoBehaviorSingleton<MissionsManager>.Instance.SaveMissionsStateToGameData();
		}
		
		// Reset reloads the values just saved and, during a run, replays stars for completed
		// missions.
		Reset();
	}
	
	public void OnLevelUp(){
		// Array.IndexOf returns -1 when the new level has no achievement, so nothing is reported.
		int currentAchievementIndex = Array.IndexOf(achievementLevels, currentLevel);
		if(currentAchievementIndex != -1)
		{
			string currentAchievement = string.Empty;
			
			currentAchievement = achievementsAndroid[currentAchievementIndex];
			
			if(Social.localUser != null && Social.localUser.authenticated)
			{
				Social.ReportProgress(currentAchievement, 100, OnAchievementReported);
				
				// After the new achievement is reported, every achievement at a lower index that
				// the platform does not list as completed is reported at 100 as well, which fills
				// in unlocks that were missed.
				Social.LoadAchievements((UnityEngine.SocialPlatforms.IAchievement[] currentAchievements)=>{
					if(currentAchievements.Length > 0)
					{
						for(int ii=0; ii<currentAchievementIndex; ii++){
							bool isAlreadyCompleted = false;
							
							foreach(UnityEngine.SocialPlatforms.IAchievement achievement in currentAchievements)
							{
								if(achievement.id == achievementsAndroid[ii] && achievement.completed)
								{
									isAlreadyCompleted = true;
								}
							}
							
							if(!isAlreadyCompleted)
								Social.ReportProgress(achievementsAndroid[ii], 100, OnAchievementReported);
						}
					}
				});
			}
		}
	}

	public void OnAchievementReported(bool state)
	{
		Debug.Log("ACHIEVEMENT REPORTED: "+state);
	}
	
	private void OnMissionCompleted(Mission mission, bool isSkip)
	{
		AddStar();
	}
	
	public DifficultyType UnlockedLevel
	{
		get
		{
			unlockedDiff = DifficultyType.Easy;
			// Scans bonus rewards for every level from 0 up to the current level and keeps the
			// highest difficulty unlocked; it stays Easy if none is found.
			for (int i = 0; i <= MonoBehaviorSingleton<LevelUpManager>.Instance.CurrentLevel; i++) 
			{
				RewardsManager.Reward reward = MonoBehaviorSingleton<RewardsManager>.Instance.GetBonusReward(i);
				if (reward != null) 
				{
					if(reward.Type == RewardsManager.RewardType.UnlockDiffLevel && reward.Difficulty > unlockedDiff)
						unlockedDiff = reward.Difficulty;
				}

			}
			return unlockedDiff;
		}
	}

}
