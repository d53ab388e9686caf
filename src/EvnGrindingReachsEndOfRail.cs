using UnityEngine;

/// <summary>
/// <para>EvnGrindingReachsEndOfRail: returns true when grinding reachs end of rail.</para>
/// </summary>
public class EvnGrindingReachsEndOfRail : IEvent {

	public EvnGrindingReachsEndOfRail() : base(EventCode.EVN_GRINDING_REACHS_END_OF_RAIL) {}
	
	public override bool Check() {
		return  flags.railHitDisFromMountPoint >= flags.railHitTotalDistance;
	}
}
