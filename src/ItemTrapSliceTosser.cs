/*
 * Plays the shoot sound at each shot's transform when the player is within 200 units.
 */
using UnityEngine;

public class ItemTrapSliceTosser : ItemWeapon {
	public const float MAX_SHOOT_SOUND_DISTANCE = 300;
    protected override void OnShoot(ItemWeaponShoot shoot) {
    	this.PlayFxIfPlayerClose(SndIdInGame.SND_SLICE_TOSSER_SHOOT, shoot.transform, 200);
    }	
}
