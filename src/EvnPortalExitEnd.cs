using UnityEngine;

/// <summary>
/// <para>EvnPortalExitEnd: returns true when the portal has finished.</para>
/// </summary>
public class EvnPortalExitEnd : IEvent {

	public EvnPortalExitEnd() : base(EventCode.EVN_PORTAL_EXIT_END) {}

	public override bool Check() {
		return flags.portalTime > 0.01f && MonoBehaviorSingleton<TrackManager>.Instance.ExitPortalCompleted;
	}
}
