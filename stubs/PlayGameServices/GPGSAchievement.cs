// Stand-in for the adapter that shows a Play Games achievement (GPGAchievementMetadata) to the
// engine's social API as an IAchievement: an unlocked one is 100% done, a locked one 0%; reporting
// progress goes through the active social platform.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGSAchievement : IAchievement
{
	readonly GPGAchievementMetadata metadata;
	double percent;

	public GPGSAchievement(GPGAchievementMetadata metadata)
	{
		this.metadata = metadata;
		percent = metadata.isUnlocked ? 100.0 : 0.0;
	}

	public void ReportProgress(Action<bool> callback)
	{
		Social.ReportProgress(metadata.achievementId, percent, callback);
	}

	public string id { get { return metadata.achievementId; } set { metadata.achievementId = value; } }
	public double percentCompleted { get { return percent; } set { percent = value; } }
	public bool completed { get { return percent >= 100.0; } }
	public bool hidden { get { return false; } }
	public DateTime lastReportedDate { get { return metadata.lastUpdatedTimestamp; } }
}
