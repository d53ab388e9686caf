using UnityEngine;

/// <summary>
/// <para>EvnGhostCheckNoFlag: returns true if recorded animation flags are not set and the active vehicle type is the parameter</para>
/// </summary>
public class EvnGhostCheckNoFlag : IEvent {
	
	private GhostRecorderAnimationFlags animationFlag;
	private VehicleType vehicleType;
	
	public EvnGhostCheckNoFlag(GhostRecorderAnimationFlags animationFlag, EventCode evnCode, VehicleType vehicleType = VehicleType.None): base(evnCode) {
		this.animationFlag = animationFlag;
		this.vehicleType = vehicleType;
	}
	
	public override bool Check() {
		GhostAvatar ghostAvatar = avatar as GhostAvatar;
		return (ghostAvatar.ghostRecordingPlayer.currentRecordedPosition.animationFlags & animationFlag) == 0 &&
			ghostAvatar.ActiveVehicleType == vehicleType;
	}	
}
