/*
 * The level achievements that a scene's LevelUpManager reports to the platform's achievements:
 * reaching the first level and every fifth. The platform's ids are placeholders named after the
 * level, as the game's other Play Games ids (YOUR_LEADERBOARD_ID) are.
 */
namespace Scenes
{
	public static class LevelAchievements
	{
		public static void Set(LevelUpManager levelUp)
		{
			levelUp.achievementLevels = new int[] { 1, 5, 10, 15, 20, 25, 30 };
			levelUp.achievementsAndroid = new string[levelUp.achievementLevels.Length];
			for (int i = 0; i < levelUp.achievementLevels.Length; i++)
			{
				levelUp.achievementsAndroid[i] = "YOUR_ACHIEVEMENT_LEVEL_" + levelUp.achievementLevels[i];
			}
			levelUp.achievements = levelUp.achievementsAndroid;
		}
	}
}
