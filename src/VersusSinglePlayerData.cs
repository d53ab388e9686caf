/*
 * Versus data for a single-player stage: its stage number, used for progression, and the ghost
 * descriptions the player races against.
 */
using UnityEngine;

public class VersusSinglePlayerData : VersusData
{
	public int stageNumber;
	public GhostAvatarDescription[] ghosts;
}
