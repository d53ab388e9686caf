/*
 * Instant action: the base entry sets up the snowmobile, then the jetpack is equipped and any
 * vehicle hit is marked handled.
 */
using UnityEngine;

public class ActSnowmobileEquipJetpack : ActSnowmobile
{    
    public ActSnowmobileEquipJetpack(Avatar avatar) : base(avatar, ActionCode.SNOWMOBILE_EQUIP_JETPACK) {
    	instantAction = true;
    }

    public override void GetIn(params object[] list) {
        base.GetIn(list);
        avatar.EquipVehicle(VehicleType.Jetpack);
        flags.VehicleHitHandled();
    }
}
