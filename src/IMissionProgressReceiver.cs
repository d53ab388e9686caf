/*
 * What a mission reports to while it is active: MissionsManager for the regular missions,
 * MobMissionManager for the mission of a mob. Progress comes with reportProgress set when it has
 * crossed one of the mission's report steps, so that the GUI shows it.
 */
public interface IMissionProgressReceiver
{
	void MissionProgress(Mission mission, bool reportProgress);

	void MissionCompleted(Mission mission, bool isSkip);
}
