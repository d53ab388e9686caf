/*
 * The game's own GameData: the progress with the key that encrypts it on the server and, mixed
 * with the device's id, in the player prefs.
 */
public class FF_GameData : GameData
{
	private const string GameDataKey = "FF_GAME_DATA_KEY";

	public FF_GameData() : base(GameDataKey)
	{
	}
}
