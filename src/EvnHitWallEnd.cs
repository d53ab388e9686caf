using UnityEngine;

/// <summary>
/// <para>EvnHitWallEnd: returns true if the player recovered from hit wall.</para>
/// </summary>
public class EvnHitWallEnd : IEvent {

	public EvnHitWallEnd() : base(EventCode.EVN_HIT_WALL_END) {}

	public override bool Check() {
		return flags.hitWallStateTime > attributes.MinBounceDurationTime && physics.HitSomething() && avatar.avatarAnimation.IsHitWallAnimationFinished();
	}
}
