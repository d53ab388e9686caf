using UnityEngine;

/// <summary>
/// <para>EvnJumpToStomp: always returns false.</para>
/// Deprecated only for debugging.
/// </summary>
public class EvnJumpToStomp : IEvent {

	public EvnJumpToStomp() : base(EventCode.EVN_JUMP_TO_STOMP) {}

	public override bool Check() {
		return false;
	}
}
