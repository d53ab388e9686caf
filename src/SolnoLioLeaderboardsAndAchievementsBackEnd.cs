/*
 * Gives the screens the leaderboards of the game's backend: Init makes the one
 * BackendLeaderboardsBase they share (once), GetBackendLeaderboards gives it.
 */
public class SolnoLioLeaderboardsAndAchievementsBackEnd
{
	private static BackendLeaderboardsBase backendLeaderboards;

	public static void Init()
	{
		if (backendLeaderboards == null)
		{
			backendLeaderboards = new BackendLeaderboardsBase();
		}
	}

	public static BackendLeaderboardsBase GetBackendLeaderboards()
	{
		Init();
		return backendLeaderboards;
	}
}
