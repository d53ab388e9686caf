using UnityEngine;

/// <summary>
/// <para>EvnAcceleratorEnd: returns true when the accelerator has finished.</para>
/// </summary>
public class EvnAcceleratorEnd : IEvent {

	public	EvnAcceleratorEnd() : base(EventCode.EVN_ACCELERATOR_END) {}

	public	override bool	Check() {
		return flags.acceleratorTime <= 0f;
	}
}
