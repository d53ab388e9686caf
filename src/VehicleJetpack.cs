/*
 * Jetpack vehicle that lifts the avatar, plays effects while active, and after being dropped falls
 * under physics and explodes. Awake stops particles, hides thrust objects and records their
 * scales. Activation and deactivation switch particles, thrusts and, for the player, the loop
 * sound. UpdateFlying and UpdateAnimations take an explicit dt. Update either flickers the light
 * and thrust sizes while attached and not paused, or, once unequipped, counts up to
 * autoDestroyTime and then explodes. Overrides raise the avatar's max speed and acceleration while
 * the vehicle is active.
 */
using UnityEngine;

public class VehicleJetpack : Vehicle
{
    public const float AVATAR_FLY_ANIMATION_COOLDOWN_TIME = 1.0f;

    public Vector3 rotorsAxis = Vector3.forward;
    public float rotorVelocityDifferential = 1.0f;
    /// <summary>
    /// Seconds after Unequip before the dropped jetpack explodes.
    /// </summary>
    public float autoDestroyTime = 5.0f;
    public float flyAcceleration;

    public ParticleSystem[] particleSystems;
    public GameObject[] thrusts;
    public GameObject[] rotors;
    public Light jetpackLight;

    private bool unequiped;
    private float destroyTime;
    /// <summary>
    /// Base scales taken at awake, so each frame's random flicker scales from the original and does
    /// not build up.
    /// </summary>
    private Vector3[] thrustScaleArray;
    /// <summary>
    /// True only with high quality shading and a light assigned; otherwise the light object is
    /// turned off or absent.
    /// </summary>
    private bool hasLight;

    protected override void OnVehicleAwake()
    {
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].Stop();
            particleSystems[i].Clear();
        }

        if (QualityManager.HasHighQualityShading() && jetpackLight)
        {
            hasLight = true;
        }
        else if (jetpackLight)
        {
            jetpackLight.gameObject.SetActive(false);
        }

        thrustScaleArray = new Vector3[thrusts.Length];
        for (int i = 0; i < thrusts.Length; ++i)
        {
            thrusts[i].SetActive(false);
            // Stored before any flicker has touched the scale.
            thrustScaleArray[i] = thrusts[i].transform.localScale;
        }
    }

    public override bool CanFly
    {
        get { return true; }
    }

    protected override void OnAddedToAvatar()
    {
        if (avatar.IsPlayer)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_VEHICLE_JETPACK_EQUIP);
        }
    }

    protected override void OnRemovedFromAvatar()
    {
        if (avatar.IsPlayer)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.StopFx(SndIdInGame.SND_VEHICLE_JETPACK_LOOP);
        }
    }

    protected override void OnVehicleActivated()
    {
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].Play();
        }
        for (int i = 0; i < thrusts.Length; ++i)
        {
            thrusts[i].SetActive(true);
        }
        if (avatar.IsPlayer)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_VEHICLE_JETPACK_LOOP);
        }
    }

    protected override void OnVehicleDeactivated()
    {
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].Stop();
        }
        for (int i = 0; i < thrusts.Length; ++i)
        {
            thrusts[i].SetActive(false);
        }
        if (avatar.IsPlayer)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.StopFx(SndIdInGame.SND_VEHICLE_JETPACK_LOOP);
        }
    }

    public void UpdateFlying(float dt)
    {
        ConsumeFuel(dt);

        // Never lets the avatar sink while flying: downward speed is zeroed each step, then up to
        // 100 units above the path plane it climbs at flyAcceleration; above that this method adds
        // nothing, but it keeps any upward speed.
        if (avatar.physics.velocity.y < 0.0f)
        {
            avatar.physics.velocity.y = 0.0f;
        }

        // Keep climbing while less than 100 meters above the path plane
        if (avatar.physics.lastChunkBelowHitInfo.pathPlaneDistance < 100.0f)
        {
            avatar.physics.velocity.y += flyAcceleration * dt;
        }
        
        avatar.physics.IncreaseForwardSpeed(avatar.trans.forward, dt);
    }

    public void UpdateAnimations(float dt)
    {
        for (int i = 0; i < rotors.Length; ++i)
        {
             // Even-indexed rotors turn the opposite way to odd ones at rotorVelocityDifferential
             // degrees per second about rotorsAxis.
             rotors[i].transform.localRotation *= Quaternion.Euler(rotorsAxis * rotorVelocityDifferential * dt * ((i % 2 == 0)? -1.0f : 1.0f));
        }
    }

    public override void Unequip()
    {
        if (gameObject)
        {
            // Detached, collidable and physics-driven on layer 0; the unequiped flag switches
            // Update to the destroy countdown.
            transform.parent = null;
            collider.enabled = true;
            rigidbody.isKinematic = false;
            gameObject.layer = 0;
            unequiped = true;
            
            if (avatar != null)
            {
                // Keeps horizontal speed but caps vertical at zero so the pack drops; avatar
                // velocity (5,8,30) becomes (5,0,30).
                rigidbody.velocity = new Vector3(avatar.physics.velocity.x, Mathf.Min(avatar.physics.velocity.y, 0.0f), avatar.physics.velocity.z);
                RemovedFromAvatar();
                MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlaySnowmobileSmokeEffect(transform);
                IgnoreCollisionsWithPlayer();
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (unequiped)
        {
            // Counts up from zero; with the default 5 s the pack explodes five seconds after it is
            // dropped.
            destroyTime += Time.deltaTime;
            if (destroyTime > autoDestroyTime)
            {
                MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayExplosion(transform.position);
                MonoBehaviorSingleton<ParticleSystemManager>.Instance.StopSnowmobileSmokeEffect();
                Destroy(gameObject);
            }
            else
            {
                // Ensure no collision with the player
                IgnoreCollisionsWithPlayer();
            }
        }
        else if (!PauseManager.Pause)
        {
            if (hasLight)
            {
                jetpackLight.intensity = UnityEngine.Random.Range(0.5f, 1.0f);
            }

            for (int i = 0; i < thrusts.Length; ++i)
            {
                // Each frame every thrust gets 0.85 to 1.3 times its base scale plus up to ±0.2 on
                // z.
                Vector3 newScale = thrustScaleArray[i] * UnityEngine.Random.Range(0.85f, 1.3f);
                newScale += Vector3.forward * UnityEngine.Random.Range(-0.2f, 0.2f);
                thrusts[i].transform.localScale = newScale;
            }
        }
    }

	public override float GetAvatarMaxSpeed()
	{
		// Sprint or nitro max speed applies while active and for MaxSpeedSprintingDuration seconds
		// after the last activation, so speed does not drop the moment the thrust stops.
		if (vehicleActive ||
			lastVehicleActiveTime + avatar.attributes.MaxSpeedSprintingDuration > Time.time)
		{
			if (avatar.flags.nitroFuel > 0)
				return (avatar.attributes.MaxSpeedNitro * avatar.flags.maxSpeedMultiplier);
			return (avatar.attributes.MaxSpeedSprinting * avatar.flags.maxSpeedMultiplier);
		}
		return base.GetAvatarMaxSpeed();
	}

	public override float GetAvatarAcceleration()
	{
        // Unlike max speed, the extra acceleration has no grace period and applies only while
        // active.
        if (vehicleActive)
        {
            if (avatar.flags.nitroFuel > 0)
                return (avatar.attributes.AccelerationNitro * avatar.flags.accelerationMultiplier);

            return (avatar.attributes.AccelerationSprinting * avatar.flags.accelerationMultiplier);
        }
        return base.GetAvatarAcceleration();
	}



    protected override int GetShopItemId()
    {
        return 101;
    }
}
