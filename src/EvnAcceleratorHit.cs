using UnityEngine;

/// <summary>
/// <para>EvnAcceleratorHit: returns true when an accelerator has been hit.</para>
/// </summary>
public class EvnAcceleratorHit : IEvent {

	public	EvnAcceleratorHit() : base(EventCode.EVN_ACCELERATOR_HIT) {}

	public	override bool	Check() {
		return flags.acceleratorHit;
	}
}
