/*
 * Shared base for the snowball actions. GetIn makes sure the snowball vehicle is equipped, Update
 * drives it each frame, and GetOut removes it only when the next action is not snowball-related,
 * so the vehicle stays equipped across moves between those states. The snowball reference is set
 * in GetIn, which must run before Update or GetOut. ActSnowballEquipJetpack adds the jetpack on
 * top of the snowball at entry.
 */
using UnityEngine;

public abstract class ActSnowball : IAction
{
	private VehicleSnowball snowball;

    public ActSnowball(Avatar avatar, ActionCode stateName) : base(avatar, stateName) {}

    public override bool CanGetIn() {
        return true;
    }

    public override void GetIn(params object[] list) {
        if(avatar.ActiveVehicleType == VehicleType.Snowball) {
        	snowball = (VehicleSnowball)avatar.ActiveVehicle;
        	// The avatar is already on a snowball, so it is kept. The exception is a pending
        	// vehicle hit on a snowball: then the snowball is equipped again and the hit is marked
        	// handled.
        	if(flags.vehicleHit && flags.vehicleHitVehicleType == VehicleType.Snowball) {
        		snowball = (VehicleSnowball)avatar.EquipVehicle(VehicleType.Snowball);
        		flags.VehicleHitHandled();
        	}
        } else {
        	snowball = (VehicleSnowball)avatar.EquipVehicle(VehicleType.Snowball);
        	snowball.VehicleActivated();
        	flags.VehicleHitHandled();
        }
    }

    public override void GetOut() {				
		if(!IsSnowballState(stateMahcine.GetNextActionState())) {
        	snowball.VehicleDeactivated();
        	avatar.UnequipVehicle();
        	avatar.ResetAvatarTransform();
        }
    }

    public override void Update(float dt) {
    	snowball.UpdateSnowball(dt);
    	if(avatar is PlayerAvatar) {
    		MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().ShakeCamera(0.5f,dt*2f);
    	}
    }
    
    public static bool IsSnowballState(ActionCode code)
    {
    	return (code == ActionCode.SNOWBALL_SLIDING ||
    					code == ActionCode.SNOWBALL_JUMPING ||
    					code == ActionCode.SNOWBALL_ON_AIR ||
    					code == ActionCode.SNOWBALL_EQUIP_JETPACK ||
    					code == ActionCode.WARP ||
    					code == ActionCode.PORTAL_ENTER ||
    					code == ActionCode.PORTAL_EXIT);
    } 
}

public class ActSnowballEquipJetpack : ActSnowball
{    
    public ActSnowballEquipJetpack(Avatar avatar) : base(avatar, ActionCode.SNOWBALL_EQUIP_JETPACK) {
    	instantAction = true;
    }

    public override void GetIn(params object[] list) {
        base.GetIn(list);
        avatar.EquipVehicle(VehicleType.Jetpack);
        flags.VehicleHitHandled();
    }
}
