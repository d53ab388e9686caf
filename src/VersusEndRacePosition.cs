/*
 * Record for one finishing entry: player flag, ghost, time, alive state.
 */
using UnityEngine;

public class VersusEndRacePosition
{
	public bool isPlayer;
	public GhostAvatarDescription ghost;
	public float time;
	public bool alive;
}
