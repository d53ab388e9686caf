using UnityEngine;

/// <summary>
/// <para>EvnGhostCheckFlag: returns true if recorded animation flags are set and the active vehicle type is the parameter</para>
/// </summary>
public class EvnGhostCheckFlag : IEvent {
	
	private GhostRecorderAnimationFlags animationFlag;
	private VehicleType vehicleType;
	
	public EvnGhostCheckFlag(GhostRecorderAnimationFlags animationFlag, EventCode evnCode, VehicleType vehicleType = VehicleType.None): base(evnCode) {
		this.animationFlag = animationFlag;
		this.vehicleType = vehicleType;
	}
	
	public override bool Check() {
		GhostAvatar ghostAvatar = avatar as GhostAvatar;
		return (ghostAvatar.ghostRecordingPlayer.currentRecordedPosition.animationFlags & animationFlag) != 0 &&
			ghostAvatar.ActiveVehicleType == vehicleType;
	}	
}
