/*
 * Versus data for a multiplayer race, adding a difficulty and the match being sent or replied to.
 */
using UnityEngine;

public class VersusMultiplayerData : VersusData
{
	public DifficultyType difficulty;
	public VersusMultiplayerMatchData matchData;
}
