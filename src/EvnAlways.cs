using UnityEngine;

/// <summary>
/// <para>EvnAlways: returns true.</para>
/// </summary>
public class EvnAlways : IEvent {

	public EvnAlways() : base(EventCode.EVN_ALWAYS) {}

	public override bool Check() {
		return true;
	}
}
