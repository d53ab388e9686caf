using UnityEngine;

/// <summary>
/// <para>EvnPortalExitHit: returns true when a portal exit has been hit while inside a portal.</para>
/// </summary>
public class EvnPortalExitHit : IEvent {

	public EvnPortalExitHit() : base(EventCode.EVN_PORTAL_EXIT_HIT) {}

	public override bool Check() {
		return flags.portalExitHit && MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal;
	}
}
