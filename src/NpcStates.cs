/* The NPC AI's behaviours, one shared instance each: idle rides on keeping its line, center goes
 * back towards the middle of the track, avoid steers round an obstacle ahead, jump jumps over a
 * low one. Each goes back to idle when it is done; NpcIA decides when to leave idle. */
using UnityEngine;

public static class NpcStates
{
	public static readonly NpcState idle = new Idle();
	public static readonly NpcState center = new Center();
	public static readonly NpcState avoid = new Avoid();
	public static readonly NpcState jump = new JumpOver();

	private class Idle : NpcState
	{
		public override NpcState Update(NpcBlackboard blackboard)
		{
			blackboard.avoidingObstacle = false;
			blackboard.Jump = false;
			blackboard.targetNormalizedTangentDistance = blackboard.normalizedTangentDistance;
			SteerToTarget(blackboard);
			return this;
		}
	}

	private class Center : NpcState
	{
		public override NpcState Update(NpcBlackboard blackboard)
		{
			blackboard.Jump = false;
			blackboard.targetNormalizedTangentDistance = 0f;
			SteerToTarget(blackboard);
			if (Mathf.Abs(blackboard.normalizedTangentDistance) < blackboard.maxChunkCenterDistance * 0.5f)
			{
				return idle;
			}
			return this;
		}
	}

	private class Avoid : NpcState
	{
		public override NpcState Update(NpcBlackboard blackboard)
		{
			blackboard.Jump = false;
			SteerToTarget(blackboard);
			float error = Mathf.Abs(blackboard.targetNormalizedTangentDistance - blackboard.normalizedTangentDistance);
			if (!blackboard.avoidingObstacle || error < blackboard.alignTangentDistanceTolerance)
			{
				blackboard.avoidingObstacle = false;
				return idle;
			}
			return this;
		}
	}

	private class JumpOver : NpcState
	{
		public override NpcState Update(NpcBlackboard blackboard)
		{
			// one press, then back to riding once the jump is under way
			if (blackboard.state == ActionCode.JUMPING || blackboard.state == ActionCode.DOUBLE_JUMPING || blackboard.state == ActionCode.ON_AIR)
			{
				blackboard.Jump = false;
				return idle;
			}
			blackboard.Jump = true;
			blackboard.HorizontalRotation = 0f;
			return this;
		}
	}
}
