/*
 * The mission of a mob run, made by MobMissionManager from the mob's data: an in-game mission
 * that shows the mob's name instead of a text of the "Missions" table.
 */
public class MissionInGameMob : MissionInGame
{
	public string mobName = string.Empty;

	public override string GetName()
	{
		if (string.IsNullOrEmpty(mobName))
		{
			return base.GetName();
		}
		return mobName;
	}
}
