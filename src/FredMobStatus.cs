/*
 * A player's standing in one mob as the backend keeps it: the mob's id, the qualifying runs the
 * backend has counted for the player and those the reward needs, and the reward. It is read from
 * the JSON object of the backend's answer ("challengeId", "qualifCurrent", "qualifObjective" and the
 * reward's fields as FredMobRewardData reads them).
 */
using System.Collections;

public class FredMobStatus
{
	private const string KEY_CHALLENGE_ID = "challengeId";
	private const string KEY_QUALIF_CURRENT = "qualifCurrent";
	private const string KEY_QUALIF_OBJECTIVE = "qualifObjective";

	public int ChallengeId;
	public int QualifCurrent;
	public int QualifObjective;
	public FredMobRewardData Reward;

	public FredMobStatus(Hashtable table)
	{
		ChallengeId = FredMobData.ReadInt(table, KEY_CHALLENGE_ID, 0);
		QualifCurrent = FredMobData.ReadInt(table, KEY_QUALIF_CURRENT, 0);
		QualifObjective = FredMobData.ReadInt(table, KEY_QUALIF_OBJECTIVE, 0);
		Reward = new FredMobRewardData(table);
	}

	/// <summary>
	/// Whether the player has the runs the reward needs: at least one, and at least the objective.
	/// </summary>
	public bool Qualified
	{
		get
		{
			return QualifCurrent > 0 && QualifCurrent >= QualifObjective;
		}
	}
}
