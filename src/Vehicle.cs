/*
 * Base component for vehicles an avatar can ride. An owner calls AddedToAvatar to attach it, which
 * fills fuel and damage resistance. VehicleActivated and VehicleDeactivated then toggle use, and
 * RemovedFromAvatar or Unequip detach it; each step ends in a virtual hook that subclasses
 * override. Fuel, damage and a timed vertical position lock are tracked here. The speed getters
 * combine avatar attributes with the vehicle's multipliers.
 */
using UnityEngine;

/// <summary>
/// Base class for all vehicles
/// </summary>
public abstract class Vehicle : MonoBehaviour
{
	protected Vehicle()
	{
	}

	public string dockBone = "Hip/Torso";
	public GameObject vehicleModel;

	//used to align other transforms to the vehicle dock
	public VehicleType vehicleType;
	public Vector3 dockBoneOffset;
	public Vector3 dockBoneRotation;
	
	public bool avatarHanging = false;
	
	//multiplies the values of avatar attributes
	public float minSpeedMultiplier = 1.0f;
	public float maxSpeedMultiplier = 1.0f;
	public float accelerationMultiplier = 1.0f;
	
	public float magnetRadiusMultiplier = 1.0f;
	
	public float fuelConsumptionRate = 0.0f;
	
	public VehicleInputMode inputMode;
	public bool allowBraking;
	public bool allowJumping;
	public bool allowStomping;
	public int maxDamageResistance;
	public bool resistsHitWall = false;

	public virtual float MaxFuel
	{
		get
		{
			int itemId = GetShopItemId();
			// Fuel capacity comes from the shop entry for the subclass's GetShopItemId, with 100
			// passed to the lookup.
			return MonoBehaviorSingletonCreate<Shop>.Instance.GetItemUpgradeVal(itemId, 100f);
		}
	}

	[HideInInspector]
	public float fuel;
	[HideInInspector]
	public int damageResistance;
	protected Avatar avatar;
	protected bool vehicleActive = false;
	protected float lastVehicleActiveTime = 0.0f;
	
	protected float lockPositionY = 0.0f;
	protected float lockPositionYTime = 0.0f;
	protected bool visible = true;

	//materials
	public Material lowQualityMaterial;
	public Material highQualityMaterial;
	public Renderer[] vehicleRenderers;

	protected abstract int GetShopItemId();
	
	public void Awake()
	{
		RegisterUsedMaterialsInLightningManager();
		
		OnVehicleAwake();
	}
	
	protected virtual void OnVehicleAwake()
	{
	}
	
	/// <summary>
	/// The avatar is stored before the hook runs, so OnAddedToAvatar overrides can read it; fuel
	/// and damage resistance start full and any vertical lock is released.
	/// </summary>
	public void AddedToAvatar(Avatar avatar)
	{
		this.avatar = avatar;
		fuel = MaxFuel;
		damageResistance = maxDamageResistance;
		lockPositionYTime = 0f;
		
		OnAddedToAvatar();
	}
	
	public void RemovedFromAvatar()
	{
		OnRemovedFromAvatar();
		
		avatar = null;
	}
	
	public void VehicleActivated()
	{
		// Repeated calls while already active do nothing, so the avatar's distance counters are
		// reset only on the first activation.
		if(!vehicleActive)
		{
			vehicleActive = true;
			avatar.flags.vehicleDistance = 0f;
			avatar.flags.vehicleDistancePartial = 0f;
			
			OnVehicleActivated();
		}
	}
	
	public void VehicleDeactivated()
	{
		if(vehicleActive)
		{
			vehicleActive = false;
			lastVehicleActiveTime = Time.time;
			
			// The distance event is dispatched before the counters are zeroed below, so it sees
			// the distance travelled while active.
			if(avatar.IsPlayer)
			{
				((PlayerAvatar)avatar).DispatchVehicleDistanceEvent();
			}
			
			avatar.flags.vehicleDistance = 0f;
			avatar.flags.vehicleDistancePartial = 0f;
			
			OnVehicleDeactivated();
		}
	}
	
	public bool IsActive()
	{
		return vehicleActive;
	}
	
	public void VehicleDamaged()
	{
		// In Mob mode with an indestructible-vehicle requirement, damage is ignored and
		// OnVehicleDamaged is not called.
		if(GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.VehicleIndestructible)
		{
			return;
		}

		// Resistance never drops below zero, and at zero further hits still call OnVehicleDamaged.
		--damageResistance;
		if(damageResistance < 0)
		{
			damageResistance = 0;
		}
		
		OnVehicleDamaged();
	}

	public void ConsumeFuel(float dt)
	{
		// Fuel drains only when the game mode allows it; for example, at rate 5 and dt 0.1 fuel
		// drops by 0.5, clamped at zero.
		if (GameModeManager.VehiclesConsumeFuel())
		{
			fuel -= dt * fuelConsumptionRate;
			if (fuel < 0.0f)
			{
				fuel = 0.0f;
			}
		}
	}

	public bool HasFuel
	{
		get
		{
			// Anything below one unit counts as empty, so fuel of 0.5 reports no fuel.
			return fuel >= 1.0f;
		}
	}

	public float ReaminingFuelTime
	{
		get
		{
			if(fuelConsumptionRate != 0)
			{
				// Example: 50 fuel at rate 5 gives 10 seconds; a zero rate returns 0 instead of
				// dividing by zero.
				return (fuel / fuelConsumptionRate);
			}
			
			return 0.0f;
		}
	}

	public virtual bool CanBeEquipped
	{
		get
		{
			return true;
		}
	}

	public virtual bool CanFly
	{
		get
		{
			return false;
		}
	}
			
	protected virtual void OnVehicleActivated()
	{
	}
	
	protected virtual void OnVehicleDeactivated()
	{
	}
	
	protected virtual void OnAddedToAvatar()
	{
	}
	
	protected virtual void OnRemovedFromAvatar()
	{
	}
	
	protected virtual void OnVehicleDamaged()
	{
	}
	
	public virtual void Unequip()
	{
		// Detaches from the avatar first, so OnRemovedFromAvatar runs while avatar is still set,
		// then destroys the whole GameObject.
		if(gameObject)
		{
			if(avatar != null)
			{
				RemovedFromAvatar();
			}
			
			Destroy(gameObject);		
		}
	}
	
	public void OnDestroy()
	{
		OnVehicleDestroyed();
	}
	
	protected virtual void OnVehicleDestroyed()
	{
	}

	public virtual float GetAvatarMaxSpeed()
	{
		// Example: base max speed 20, an avatar flag multiplier of 1.5 and a vehicle multiplier of
		// 1.2 give 36. The minimum speed below uses only the vehicle multiplier.
		return avatar.attributes.MaxSpeed * avatar.flags.maxSpeedMultiplier * maxSpeedMultiplier;
	}
	
	public virtual float GetAvatarMinSpeed()
	{
		return avatar.attributes.MinSpeed * minSpeedMultiplier;
	}

	public virtual float GetAvatarAcceleration()
	{
		return avatar.attributes.Acceleration * avatar.flags.accelerationMultiplier * accelerationMultiplier;
	}

	public void Hide()
	{
		if (visible)
		{
			visible = false;
			gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		if (!visible)
		{
			visible = true;
			gameObject.SetActive(true);
		}
	}

	public void LockPositionY(float positionY, float lockTime)
	{
		// Only vehicles that can fly accept the lock; others ignore the call.
		if(CanFly)
		{
			lockPositionY = positionY;
			lockPositionYTime = lockTime;
		}
	}
	
	public void UnlockPositionY()
	{
		lockPositionYTime = 0f;
	}
	
	public bool IsLockedPositionY
	{
		get
		{
			return lockPositionYTime > 0f;
		}
	}
	
	public float LockedPositionY
	{
		get
		{
			return lockPositionY;
		}
	}
	
	public virtual void Update()
	{
		// The lock counts down each frame and holds while the remaining time is positive, so
		// LockPositionY(y, 2) holds for about two seconds.
		lockPositionYTime -= Time.deltaTime;
	}
	
	public bool IsOnAvatar
	{
		get
		{
			return avatar != null;
		}
	}

	//hack: work around for Unity physics bug on desktop version
	protected void IgnoreCollisionsWithPlayer()
	{
		if(collider && gameObject.activeInHierarchy && collider.enabled && CharHelper.GetAvatar() && CharHelper.GetAvatar().gameObject.activeInHierarchy && CharHelper.GetAvatar().collider.enabled)
		{
			Physics.IgnoreCollision(CharHelper.GetAvatar().collider, collider);
		}
	}
	
	//materials
	public void RegisterUsedMaterialsInLightningManager()
	{
		if(!SceneUtils.IsCurrentSceneInGame()) return;
		
		//material changer looks for gameObject.renderer.sharedMaterial
		//so we do same thing here
		Renderer[] vehicleRenderers = gameObject.GetComponentsInChildren<Renderer>(true);
		// The loop walks a local array that shadows the public vehicleRenderers field, leaving the
		// field unchanged; inactive children are included.
		for(int rendererIndex = 0; rendererIndex < vehicleRenderers.Length; rendererIndex++)
		{
			// Particle renderers are skipped, and renderers without a shared material add nothing.
			if(vehicleRenderers[rendererIndex] is ParticleSystemRenderer)
			{
				continue;
			}
			
			if(vehicleRenderers[rendererIndex].sharedMaterial != null)
			{
				MonoBehaviorSingleton<LightingManager>.Instance.AddCharacterMaterial(vehicleRenderers[rendererIndex].sharedMaterial);
			}		
		}
	}
	
	public void Refuel()
	{
		damageResistance = maxDamageResistance;
		fuel = MaxFuel;
	}
}
