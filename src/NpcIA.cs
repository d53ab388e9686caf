/* An NPC's AI: each frame it looks ahead of the NPC and picks the behaviour (NpcStates) to run:
 * jump over what is low and near, steer round what is in the way further on, come back towards
 * the middle when too near the edge, and ride on otherwise. */
using UnityEngine;

public class NpcIA
{
	private const float LOW_OBSTACLE_HEIGHT = 0.6f;
	private const float BODY_HEIGHT = 1.2f;
	private const float PROBE_RADIUS = 0.5f;
	private const float AVOID_SHIFT = 0.5f;

	public NpcState Update(NpcBlackboard blackboard, NpcState state)
	{
		if (blackboard.lastHitInfo.chunk == null)
		{
			return state;
		}
		// a dead or hit NPC does not think
		if (blackboard.state == ActionCode.DEAD || blackboard.state == ActionCode.HIT_WALL)
		{
			return NpcStates.idle;
		}
		if (state == NpcStates.jump)
		{
			return state;
		}

		Vector3 up = blackboard.lastHitInfo.hitNormal.sqrMagnitude > 0.0001f ? blackboard.lastHitInfo.hitNormal.normalized : Vector3.up;
		Vector3 forward = blackboard.forward;
		int mask = ObstacleMask();

		// something low and near: jump it
		if (blackboard.state == ActionCode.SLIDING
			&& Physics.Raycast(blackboard.position + up * LOW_OBSTACLE_HEIGHT * 0.5f, forward, blackboard.detectJumpDistance, mask)
			&& !Physics.Raycast(blackboard.position + up * (LOW_OBSTACLE_HEIGHT + BODY_HEIGHT), forward, blackboard.detectJumpDistance, mask))
		{
			return NpcStates.jump;
		}

		// something in the way further on: go round it
		RaycastHit hit;
		if (Physics.SphereCast(blackboard.position + up * BODY_HEIGHT * 0.5f, PROBE_RADIUS, forward, out hit, blackboard.detectCollisionDistance, mask))
		{
			if (!blackboard.avoidingObstacle)
			{
				Vector3 side = Vector3.Cross(up, forward).normalized;
				float obstacleSide = Vector3.Dot(hit.point - blackboard.position, side);
				float shift = obstacleSide >= 0f ? -AVOID_SHIFT : AVOID_SHIFT;
				float target = blackboard.normalizedTangentDistance + shift;
				if (Mathf.Abs(target) > blackboard.maxChunkCenterDistance)
				{
					target = blackboard.normalizedTangentDistance - shift;
				}
				blackboard.targetNormalizedTangentDistance = Mathf.Clamp(target, -blackboard.maxChunkCenterDistance, blackboard.maxChunkCenterDistance);
				blackboard.avoidingObstacle = true;
			}
			return NpcStates.avoid;
		}

		if (state == NpcStates.avoid && blackboard.avoidingObstacle)
		{
			return state;
		}

		// too near the edge: back to the middle
		if (Mathf.Abs(blackboard.normalizedTangentDistance) > blackboard.maxChunkCenterDistance)
		{
			return NpcStates.center;
		}
		if (state == NpcStates.center)
		{
			return state;
		}
		return NpcStates.idle;
	}

	private static int ObstacleMask()
	{
		// everything but ignore raycast (2), the NPCs (16) and the pick-ups' trigger layer (8)
		return ~((1 << 2) | (1 << 16) | (1 << 8));
	}
}
