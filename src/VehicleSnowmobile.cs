/*
 * Drives a snowmobile vehicle attached to the avatar. While ridden, Update scrolls the tracks
 * texture, toggles the snow effects on take-off and landing, and spins the wheels toward a
 * smoothed speed; once Unequip detaches it, the same Update counts down and then blows it up.
 * Unequip either drops the snowmobile as loose physics debris when damageResistance is above zero,
 * or explodes it at once. Nitro replaces the speed and acceleration figures and blocks side-impact
 * fuel loss.
 */
using UnityEngine;

public class VehicleSnowmobile : Vehicle
{
	public GameObject fxContainer;
	public Material tracksMaterial;
	public Transform[] wheels;
	public SnowmobileLight frontLight;

	public float autoDestroyTime = 5f;
	public float sideImpactInvulnerabilityTime = 0.5f;

	public Vector3 rotationAxis = Vector3.forward;
	public float wheelAngularVelocityMultiplier = 1;

	private float rotationVelocity;
	private float rotationAcceleration;

	/// <summary>
	/// Set only by the detaching branch of Unequip; it switches Update to the countdown branch.
	/// </summary>
	private bool unequiped = false;
	private float destroyTime;
	private bool wasOnAir = false;

	protected override void OnAddedToAvatar()
	{
		avatar.HideSnowboard();
        if (avatar.IsPlayer)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_VEHICLE_SNOWMOBILE_EQUIP);
        }

		if (tracksMaterial)
		{
			// From here the field refers to the material the pool returned, so the offsets set in
			// Update go to that material.
			tracksMaterial = MonoBehaviorSingletonCreate<MaterialInstancePool>.Instance.GetMaterialInstance(tracksMaterial);
		}

		// Setup headlight according to quality
		if (QualityManager.HasHighQualityShading() && frontLight)
		{
			frontLight.gameObject.SetActive(true);
		}
		else if (frontLight)
		{
			frontLight.gameObject.SetActive(false);
		}
	}

	protected override void OnVehicleDestroyed()
	{
		if (tracksMaterial)
		{
			// Leaves the tracks material at zero scroll after the vehicle is gone.
			tracksMaterial.SetTextureOffset("_MainTex", Vector2.zero);
		}
	}

	protected override void OnRemovedFromAvatar()
	{
		avatar.ShowSnowboard();
        if (avatar.IsPlayer)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_VEHICLE_SNOWMOBILE_IMPACT);
        }
	}

	protected override void OnVehicleDamaged()
	{
        if (avatar.IsPlayer)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_VEHICLE_SNOWMOBILE_IMPACT);
        }
	}

	public void UpdateSnowmobile(float dt)
	{
	}

	public override void Unequip()
	{
		if (gameObject)
		{
			if (QualityManager.HasHighQualityShading() && frontLight)
			{
				OccusionByCaves occlusion = frontLight.GetComponent<OccusionByCaves>();
				occlusion.enabled = false;
			}

			if(damageResistance > 0)
			{
				transform.parent = null;
				collider.enabled = true;
				rigidbody.isKinematic = false;
				gameObject.layer = 0;
				unequiped = true;

				if(avatar != null)
				{
					// The detached body keeps the avatar's horizontal velocity but may not move
					// upward: a vertical speed of 3 becomes 0, while -4 stays -4.
					rigidbody.velocity = new Vector3(avatar.physics.velocity.x, Mathf.Min(avatar.physics.velocity.y, 0), avatar.physics.velocity.z);
					RemovedFromAvatar();
					MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlaySnowmobileSmokeEffect(transform);
					IgnoreCollisionsWithPlayer();
				}
			}
			else
			{				
				MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayExplosion(transform.position);
				
				MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().HeavyCameraShake(0.5f);
				base.Unequip();
			}
			
			if(fxContainer)
			{
				fxContainer.SetActive(false);
			}
		}
	}

	public override void Update()
	{
		base.Update();

		bool onAir = false;
		if(unequiped)
		{
			destroyTime += Time.deltaTime;

			// Turn headlight off
			if (QualityManager.HasHighQualityShading() && frontLight)
			{
				frontLight.TurnOff();
			}

			// With the default autoDestroyTime of 5, the debris explodes about 5 seconds after
			// detaching; until then, collisions with the player are ignored again every frame.
			if(destroyTime > autoDestroyTime)
			{
				MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayExplosion(transform.position);
				MonoBehaviorSingleton<ParticleSystemManager>.Instance.StopSnowmobileSmokeEffect();
				Destroy(gameObject);
			}
			else
			{
				IgnoreCollisionsWithPlayer();
			}
		}
		else if(avatar)
		{
			onAir = !avatar.physics.IsOnFloor();
			if(tracksMaterial && avatar.avatarStateMachine.GetCurrentState() != ActionCode.WAITING_VERSUS_START)
			{
				if(!onAir)
				{
					// Mathf.Repeat keeps the offset in [0,1): at Time.time 3 the value -1.5 wraps
					// to 0.5. In the air the scroll runs at 0.3 instead of 0.5.
					tracksMaterial.SetTextureOffset("_MainTex", new Vector2(Mathf.Repeat(-Time.time * 0.5f, 1), 0));
				}
				else
				{
					tracksMaterial.SetTextureOffset("_MainTex", new Vector2(Mathf.Repeat(-Time.time * 0.3f, 1), 0));
				}
			}

			if(fxContainer)
			{
				if(avatar.avatarStateMachine.GetCurrentState() == ActionCode.WAITING_VERSUS_START)
				{
					fxContainer.SetActive(false);
					// Marking the avatar as airborne during the pre-race wait makes the first
					// grounded frame after it take the landing branch, turning the effects on with
					// a splash.
					wasOnAir = true;
				}
				else
				{
					if(onAir && !wasOnAir)
					{
						fxContainer.SetActive(false);
					}
					else if(!onAir && wasOnAir)
					{
						fxContainer.SetActive(true);
						MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayMediumSnowSplash(transform.position + transform.forward * 2.5f + Vector3.up * 2, true);
					}

					wasOnAir = onAir;
				}
			}
		}
		
		float rotationVelocityTarget;

		if(avatar && avatar.avatarStateMachine.GetCurrentState() == ActionCode.WAITING_VERSUS_START)
		{
			rotationVelocity = 0;
		}
		else
		{
			if(onAir)
				rotationVelocityTarget = .25f;
			else
				rotationVelocityTarget = 1.0f;

			// Target speed is 1 on the ground and 0.25 in the air; while detached, onAir stays
			// false, so the wheels keep aiming for 1.
			rotationVelocity = MathUtils.SmoothDamp(rotationVelocity, rotationVelocityTarget, ref rotationAcceleration, Time.deltaTime * 5);
		}

		for (int i = 0; i < wheels.Length; i++)
		{
			Transform wheel = wheels[i];
			// Each frame sets an absolute angle in degrees rather than adding to the last one;
			// multiplier 1, speed 1 and Time.time 90 give 90 degrees about rotationAxis.
			wheel.localRotation = Quaternion.Euler(rotationAxis * wheelAngularVelocityMultiplier * rotationVelocity * Time.time);
		}
	}

	protected override int GetShopItemId()
	{
		return 104;
	}

	public void VehicleSideImpact()
	{
		if (GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.VehicleIndestructible) return;
		// Side impacts cost no fuel in mob missions that make the vehicle indestructible or while
		// nitro fuel remains; otherwise each costs one unit.
		if(avatar.flags.nitroFuel > 0) return;

		fuel--;
	}

	public override float GetAvatarMaxSpeed()
	{
		if(avatar.flags.nitroFuel > 0)
		{
			// Example: MaxSpeedNitro 30 with multipliers 1.2 and 1 gives 36.
			return avatar.attributes.MaxSpeedNitro * avatar.flags.maxSpeedMultiplier * maxSpeedMultiplier;
		}
		else
		{
			return base.GetAvatarMaxSpeed();
		}
	}

	public override float GetAvatarAcceleration()
	{
		if(avatar.flags.nitroFuel > 0)
		{
			return avatar.attributes.AccelerationNitro * avatar.flags.accelerationMultiplier * accelerationMultiplier;
		}
		else
		{
			return base.GetAvatarAcceleration();
		}
	}
}
