/*
 * The player's progress for the whole game: one GameData that every caller reads, and that a
 * login or a progress reset replaces with a new one. The first read makes the game's GameData
 * (FF_GameData) and loads what the last start saved in the player prefs.
 */
public static class PlayerAccount
{
	private static GameData gameData;

	public static GameData GameData
	{
		get
		{
			if (gameData == null)
			{
				gameData = new FF_GameData();
				gameData.Load();
			}
			return gameData;
		}
		set
		{
			gameData = value;
		}
	}
}
