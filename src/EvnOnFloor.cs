using UnityEngine;

/// <summary>
/// <para>EvnOnFloor: returns true if the avatar is on the floor.</para>
/// </summary>
public class EvnOnFloor : IEvent {

	public EvnOnFloor() : base(EventCode.EVN_ON_FLOOR) {}

	public override bool Check() {
		return physics.IsOnFloor();
	}
}
