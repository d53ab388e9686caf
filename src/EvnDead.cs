using UnityEngine;

/// <summary>
/// <para>EvnDead: returns true if the avatar is dead.</para>
/// </summary>
public class EvnDead : IEvent {

	public EvnDead() : base(EventCode.EVN_DEAD) {}

	public override bool Check() {
		return !avatar.Alive;
	}
}
