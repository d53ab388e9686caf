/* What an NPC's AI knows and decides, shared by NpcIA and the NpcStates: its tuning (from
 * NpcAvatarInput), where it is on the track and what it is doing (written each frame by
 * NpcAvatarInput), and its controls (read back by NpcAvatarInput). */
using UnityEngine;

public class NpcBlackboard
{
	// tuning
	public float alignTangentDistanceTolerance;
	public float detectCollisionDistance;
	public float detectJumpDistance;
	public float maxChunkCenterDistance;

	// where the NPC is
	public TrackChunkHitInfo lastHitInfo;
	public float normalizedTangentDistance;
	public Vector3 position;
	public Vector3 forward;
	public ActionCode state;
	public float stateTime;

	// what the states work with
	public bool avoidingObstacle;
	public float targetNormalizedTangentDistance;

	// controls
	public float HorizontalRotation;
	public bool Jump;
	public bool UseVehicle;
}
