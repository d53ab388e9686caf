// Stand-in for the signed-in player's profile of Prime31's Google Play Game Services plug-in
// (GPGPlayerInfo), as PlayGameServices.getLocalPlayerInfo hands it out.
public class GPGPlayerInfo
{
	public string playerId;
	public string name;
	/// <summary>Where the player's picture is, "" when the player has none.</summary>
	public string avatarUrl;
}
