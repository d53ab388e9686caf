// Stand-in for an achievement's state of Prime31's Google Play Game Services plug-in
// (GPGAchievementMetadata), as PlayGameServices.getAllAchievementMetadata hands it out.
using System;

public class GPGAchievementMetadata
{
	public string achievementId;
	public bool isUnlocked;
	/// <summary>When the achievement was unlocked.</summary>
	public DateTime lastUpdatedTimestamp;
}
