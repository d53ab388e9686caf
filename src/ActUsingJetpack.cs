using UnityEngine;

public class ActUsingJetpack : IAction
{
	private VehicleJetpack	jetpack	= null;
	
    public ActUsingJetpack(Avatar avatar) : base(avatar, ActionCode.USING_JETPACK)
    {
    }

    public override bool CanGetIn()
    {
        return true;
    }

    public override void GetIn(params object[] list)
    {
		jetpack	= (VehicleJetpack)avatar.ActiveVehicle;
		if (jetpack)
		{
			jetpack.VehicleActivated();
		}
    }

    public override void GetOut()
	{
    	if (jetpack)
		{
			jetpack.VehicleDeactivated();
			if (!jetpack.HasFuel)
			{
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_VEHICLE_JETPACK_NO_FUEL);
				avatar.UnequipJetpack();
			}
		}
    }

    public override void Update(float dt)
    {
		// so since we left avatarInput inside useJetpack function of chars updates that create
		// a dependency AvatarInput->AvatarReactions->AvatarInput I'll start the use jetpack by hand here
		// and try to maintain the basic behaviour the same
		if (jetpack)
		{
			jetpack.UpdateFlying(dt);
			jetpack.UpdateAnimations(dt);
		
			if (avatar.IsPlayer)
			{
        		MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().ShakeCamera(0.2f, dt * 2f, false);
			}

			if (flags.nitroFuel > 0)
			{
				flags.nitroFuel -= dt * attributes.NitroFuelConsumptionRate;
				if (flags.nitroFuel < 0)
				{
					flags.nitroFuel = 0;
				}
			}
		}
        physics.MoveAvatarOnAir(dt);
    }
}
