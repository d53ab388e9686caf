using UnityEngine;

/// <summary>
/// <para>EvnSafetySpring: returns true if the avatar should jump because a safety spring.</para>
/// </summary>
public class EvnSafetySpring : IEvent {

	public EvnSafetySpring() : base(EventCode.EVN_SAFETY_SPRING) {}

	public override bool Check() {
		return flags.useSafetySpring;
	}
}
