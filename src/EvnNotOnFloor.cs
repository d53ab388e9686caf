using UnityEngine;

/// <summary>
/// <para>EvnNotOnFloor: returns true if the avatar is not on the floor.</para>
/// </summary>
public class EvnNotOnFloor : IEvent {

	public EvnNotOnFloor() : base(EventCode.EVN_NOT_ON_FLOOR) {}

	public override bool Check() {
		return !physics.IsOnFloor();
	}
}
