using UnityEngine;

/// <summary>
/// <para>EvnPortalEnterHit: returns true when a portal entrance has been hit.</para>
/// </summary>
public class EvnPortalEnterHit : IEvent {

	public EvnPortalEnterHit() : base(EventCode.EVN_PORTAL_ENTER_HIT) {}

	public override bool Check() {
		return flags.portalEnterHit;
	}
}
