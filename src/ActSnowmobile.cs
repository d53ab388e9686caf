/*
 * Shared base for the snowmobile actions. GetIn equips or reuses the snowmobile and records three
 * things: its rest local position, the rider's position in the snowmobile's space, and the
 * avatar's pose. Subclasses call UpdatePitchRotationOnAir while airborne or
 * UpdateRollRotationOnFloor on the ground to tilt vehicle and rider together; both keep
 * lastPosition and lastRotation for the next frame. GetOut restores the rest pose and removes the
 * vehicle only when the next action is outside the snowmobile set. Update also burns nitro fuel.
 */
using UnityEngine;

public abstract class ActSnowmobile : IAction
{
	private const float MAX_PITCH_ROTATION_SPEED = 180f;
	private const float MAX_ROLL_ANGLE = 20f;
	private const float MAX_ROLL_PITCH_ANGLE = 10f;
	private const float VERTICAL_OSCILATION_LEN = 0.035f;
	private const float VERTICAL_OSCILATION_OFFSET = 0.075f;
	private const float VERTICAL_OSCILATION_WAVE_LEN = 12.5f;

    /// <summary>
    /// Avatar position and vehicle rotation from the last tilt update. The air pitch turns from
    /// lastRotation toward the travel direction measured since lastPosition.
    /// </summary>
    private Vector3 lastPosition;
    private Quaternion lastRotation;

    protected VehicleSnowmobile snowmobile;
    protected Transform snowmobileTransform;
    protected Transform avatarGameObjectTransform;

    protected Vector3 snowmobilePosition;
    /// <summary>
    /// Rider position in the snowmobile's local space. After each tilt, TransformPoint uses it to
    /// put the rider back on the seat.
    /// </summary>
    protected Vector3 avatarPositionInSnowmobile;

    public ActSnowmobile(Avatar avatar, ActionCode stateName) : base(avatar, stateName) {}

    public override bool CanGetIn() {
        return true;
    }

    public override void GetIn(params object[] list) {
    	if(avatar.ActiveVehicleType == VehicleType.Snowmobile) {
        	snowmobile = (VehicleSnowmobile)avatar.ActiveVehicle;
        	if(flags.vehicleHit && flags.vehicleHitVehicleType == VehicleType.Snowmobile) {
        		snowmobile = (VehicleSnowmobile)avatar.EquipVehicle(VehicleType.Snowmobile);
        		flags.VehicleHitHandled();
        	}
        } else {
        	snowmobile = (VehicleSnowmobile)avatar.EquipVehicle(VehicleType.Snowmobile);
        	snowmobile.VehicleActivated();
        	flags.VehicleHitHandled();
        }
        snowmobileTransform = snowmobile.transform;
        snowmobilePosition = snowmobileTransform.localPosition;
        avatarGameObjectTransform = avatar.avatarGameObject.transform;
        avatarPositionInSnowmobile = snowmobileTransform.InverseTransformPoint(avatarGameObjectTransform.position);
        lastPosition = avatar.trans.position;
        lastRotation = avatar.trans.rotation;
    }

    public override void GetOut() {
    	// The rest pose is restored on every exit, even into another snowmobile action, which then
    	// tilts again on its own entry or update.
    	ResetRotation();
		if(!IsSnowballState(stateMahcine.GetNextActionState())) {
        	snowmobile.VehicleDeactivated();        	
        	avatar.UnequipVehicle();
			// Vehicle-lost invulnerability is granted only if the avatar is still alive after
			// losing the snowmobile.
			if(avatar.Alive) 
				flags.SetDamageInvulnerabilityTime(attributes.VehicleLostInvulnerabilityTime);
        }
    }
    
    public override void Update(float dt) {    	
    	snowmobile.UpdateSnowmobile(dt);
		// Nitro drains at NitroFuelConsumptionRate per second and is clamped at zero. Example:
		// 0.05 left, rate 2 and dt 0.033 give -0.016, which is stored as 0.
		if(flags.nitroFuel > 0f) {
			flags.nitroFuel -= dt * attributes.NitroFuelConsumptionRate;
			if(flags.nitroFuel < 0f) {
				flags.nitroFuel = 0f;
			}
		}		
    }
    
    protected void ResetRotation() {
    	avatar.ResetAvatarTransform();
    	snowmobileTransform.localRotation = Quaternion.identity;
    	snowmobileTransform.localPosition = snowmobilePosition;
    }
    
    /// <summary>
    /// The pitch changes only once the avatar has moved more than about 0.32 units (squared
    /// distance 0.1) since the last accepted update. Smaller steps keep the old rotation and
    /// lastPosition, so movement adds up until it passes the threshold. Vehicle and rider then get
    /// the same world rotation, limited per step to dt times MAX_PITCH_ROTATION_SPEED, and the
    /// rider is put back on its seat.
    /// </summary>
    protected void UpdatePitchRotationOnAir(float dt) { 
    	Vector3 newPosition = avatar.trans.position;		
    	Vector3 attackDirection = newPosition - lastPosition;
  		// Interpolate lastRotation towards attackDirection
	    if (attackDirection.sqrMagnitude > 0.1f) {
	      attackDirection = attackDirection.normalized;
	      Quaternion rot = MathUtils.RotateTowards(lastRotation, Quaternion.LookRotation(attackDirection, Vector3.up), dt * MAX_PITCH_ROTATION_SPEED);
	      snowmobileTransform.rotation = rot;
	      avatarGameObjectTransform.rotation = rot;
    	  avatarGameObjectTransform.position = snowmobileTransform.TransformPoint(avatarPositionInSnowmobile);
	      lastPosition = newPosition;
	      lastRotation = rot;      
	    }	
    }
    
    protected void UpdateRollRotationOnFloor(float dt) {
		Vector3 newPosition = avatar.trans.position;	
		// Roll is the signed angle from the avatar's forward to the ground's forward about the
		// ground normal, clamped to plus or minus 20. Pitch follows roll proportionally: a roll of
		// 10 gives a pitch of -(10/20)*10 = -5.
		float signedAngle = MathUtils.AngleSigned(avatar.trans.forward, avatar.physics.lastChunkBelowHitInfo.hitForward, avatar.physics.lastChunkBelowHitInfo.hitNormal);
		signedAngle = Mathf.Clamp(signedAngle, -MAX_ROLL_ANGLE, MAX_ROLL_ANGLE);
		float rollPitchAngle = -Mathf.Abs(signedAngle / MAX_ROLL_ANGLE) * MAX_ROLL_PITCH_ANGLE;
		Quaternion rot = Quaternion.AngleAxis(rollPitchAngle, Vector3.right) * Quaternion.AngleAxis(signedAngle, Vector3.forward);
		snowmobileTransform.localRotation = rot;
		avatarGameObjectTransform.localRotation = rot;
		// Vertical offset: a 0.035 sine bob driven by world x + z with wavelength 2π·12.5, minus
		// 0.075, plus the non-negative height of the avatar's default position above the dock bone
		// offset.
		float snowmobileHeight = Mathf.Max((avatar.avatarGameObjectDefaultPosition - snowmobile.dockBoneOffset).y, 0f);
		snowmobileTransform.localPosition = snowmobilePosition + Vector3.up * VERTICAL_OSCILATION_LEN * Mathf.Sin((newPosition.x + newPosition.z) / VERTICAL_OSCILATION_WAVE_LEN) - Vector3.up * VERTICAL_OSCILATION_OFFSET + Vector3.up * snowmobileHeight;
		avatarGameObjectTransform.position = snowmobileTransform.TransformPoint(avatarPositionInSnowmobile);
		lastPosition = newPosition;
    	lastRotation = snowmobileTransform.rotation;    	
	}
    
    /// <summary>
    /// True for the snowmobile actions and for warp and portal. GetOut keeps the snowmobile
    /// equipped when moving into any of these.
    /// </summary>
    public static bool IsSnowballState(ActionCode code)
    {
    	return (code == ActionCode.SNOWMOBILE_JUMPING ||
    					code == ActionCode.SNOWMOBILE_DOUBLE_JUMPING ||
    					code == ActionCode.SNOWMOBILE_ON_AIR ||
						code == ActionCode.SNOWMOBILE_SLIDING ||
						code == ActionCode.SNOWMOBILE_BRAKING ||	
						code == ActionCode.SNOWMOBILE_EQUIP_JETPACK ||
						code == ActionCode.SNOWMOBILE_SIDE_IMPACT ||
						code == ActionCode.WARP ||
    					code == ActionCode.PORTAL_ENTER ||
    					code == ActionCode.PORTAL_EXIT);
    } 
}

/// <summary>
/// Snowmobile braking. Entry tilts at once and clears braking time and direction. Each update adds
/// to braking time, moves with the braking physics and tilts again on the floor. Exit clears
/// braking time before the base exit.
/// </summary>
public class ActSnowmobileBraking : ActSnowmobile
{     
	public ActSnowmobileBraking(Avatar avatar) : base(avatar, ActionCode.SNOWMOBILE_BRAKING) {
    }

    public override void GetIn(params object[] list) {
    	base.GetIn(list);
    	UpdateRollRotationOnFloor(Time.deltaTime);
		flags.brakingTime = 0f;
		flags.brakingDirection = 0f;
	} 	
	
	public override void GetOut()
	{
		flags.brakingTime = 0f;
		base.GetOut();
	}
 	
	public override void Update(float dt)
	{
		base.Update(dt);
		flags.brakingTime+=dt;
		physics.MoveAvatarBraking(dt);
		UpdateRollRotationOnFloor(dt);
	}
}
