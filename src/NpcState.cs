/* One behaviour of an NPC's AI (NpcStates holds them): Update sets the controls on the blackboard
 * and returns the state to run next time. */
using UnityEngine;

public abstract class NpcState
{
	public abstract NpcState Update(NpcBlackboard blackboard);

	/// <summary>
	/// Steers towards the blackboard's target place across the track, straightening the heading
	/// along the track's forward as it gets there.
	/// </summary>
	protected static void SteerToTarget(NpcBlackboard blackboard)
	{
		float error = blackboard.targetNormalizedTangentDistance - blackboard.normalizedTangentDistance;
		Vector3 trackForward = blackboard.lastHitInfo.hitForward;
		float heading = 0f;
		if (trackForward.sqrMagnitude > 0.0001f)
		{
			Vector3 up = blackboard.lastHitInfo.hitNormal.sqrMagnitude > 0.0001f ? blackboard.lastHitInfo.hitNormal : Vector3.up;
			Vector3 f = Vector3.ProjectOnPlane(blackboard.forward, up);
			Vector3 t = Vector3.ProjectOnPlane(trackForward, up);
			float angle = Vector3.Angle(t, f);
			if (Vector3.Dot(up, Vector3.Cross(t, f)) < 0f)
			{
				angle = -angle;
			}
			heading = angle / 45f;
		}
		if (Mathf.Abs(error) < blackboard.alignTangentDistanceTolerance)
		{
			error = 0f;
		}
		blackboard.HorizontalRotation = Mathf.Clamp(error * 2f - heading, -1f, 1f);
	}
}
