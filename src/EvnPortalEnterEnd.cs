using UnityEngine;

/// <summary>
/// <para>EvnPortalEnterEnd: returns true when the portal has finished.</para>
/// </summary>
public class EvnPortalEnterEnd : IEvent {

	public EvnPortalEnterEnd() : base(EventCode.EVN_PORTAL_ENTER_END) {}

	public override bool Check() {
		return flags.portalTime > 0.01f && MonoBehaviorSingleton<TrackManager>.Instance.EnterPortalCompleted;
	}
}
