/* The base of every rider (PlayerAvatar, NpcAvatar, GhostAvatar): wires its parts (flags,
 * attributes, physics, input, inventory, animation and state machine), runs the state machine
 * each fixed step, and does what the items, the reaper and the other riders do to it: hits,
 * deaths, skullies and points, luck, vehicles, the warp bolt and the visibility of its body. The
 * subclasses add their own behaviour through the On... hooks. */
using UnityEngine;

public class Avatar : MonoBehaviour
{
	private const int MAX_SAFETY_SPRINGS_PER_LIFE = 3;

	// parts
	[HideInInspector]
	public Transform trans;
	[HideInInspector]
	public AvatarFlags flags;
	[HideInInspector]
	public AvatarAttributes attributes;
	[HideInInspector]
	public AvatarPhysics physics;
	[HideInInspector]
	public AvatarStateMachine avatarStateMachine;
	[HideInInspector]
	public AvatarInventory inventory;
	[HideInInspector]
	public AvatarInput avatarInput;
	[HideInInspector]
	public AvatarAnimation avatarAnimation;
	[HideInInspector]
	public CharacterCustomization characterCustomization;

	// the body and what CharBuilder hangs on it
	[HideInInspector]
	public GameObject avatarGameObject;
	[HideInInspector]
	public Vector3 avatarGameObjectDefaultPosition;
	[HideInInspector]
	public Quaternion avatarGameObjectDefaultRotation = Quaternion.identity;
	[HideInInspector]
	public Transform avatarSkeletonRootTransform;
	[HideInInspector]
	public Transform avatarSnowboardTransform;
	[HideInInspector]
	public Renderer avatarSnowboardRenderer;
	[HideInInspector]
	public GameObject shadow;
	[HideInInspector]
	public GameObject warpBoltPrefab;
	[HideInInspector]
	public Transform FlyingHangingTransform;
	[HideInInspector]
	public Vector3 flyingHangingTransformDefaultPosition;

	public SelectedVehicleBindPoint snowmobileBindPoint = new SelectedVehicleBindPoint();
	public SelectedVehicleBindPoint jetpackBindPoint = new SelectedVehicleBindPoint();
	public SelectedVehicleBindPoint birdBindPoint = new SelectedVehicleBindPoint();

	private bool initialized;
	private bool alive = true;
	private Vehicle activeVehicle;
	private GameObject warpBolt;

	#region Properties

	public virtual bool IsPlayer
	{
		get
		{
			return false;
		}
	}

	public virtual bool CanStomp
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// False from a kill, or while in a death state that no safety spring is saving, until the
	/// next reset.
	/// </summary>
	public bool Alive
	{
		get
		{
			if (!alive)
			{
				return false;
			}
			if (avatarStateMachine == null)
			{
				return true;
			}
			switch (avatarStateMachine.GetCurrentState())
			{
			case ActionCode.DEAD:
			case ActionCode.DEAD_BY_ACID:
			case ActionCode.DEAD_BY_LAVA:
				return false;
			case ActionCode.DEAD_BY_FALL:
				return flags.useSafetySpring;
			}
			return true;
		}
	}

	/// <summary>
	/// True when a dead rider will come back: a safety spring, a respawn under way, or lives left
	/// outside versus races and finished mobs.
	/// </summary>
	public bool WillRespawn
	{
		get
		{
			if (flags.useSafetySpring || (avatarStateMachine != null && avatarStateMachine.GetCurrentState() == ActionCode.RESPAWNING))
			{
				return true;
			}
			if (!IsPlayer || GameModeManager.IsAnyVersusMode())
			{
				return false;
			}
			if (GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMobFinished)
			{
				return false;
			}
			return inventory != null && inventory.GetLives() > 0;
		}
	}

	public Vehicle ActiveVehicle
	{
		get
		{
			return activeVehicle;
		}
	}

	public VehicleType ActiveVehicleType
	{
		get
		{
			return activeVehicle != null ? activeVehicle.vehicleType : VehicleType.None;
		}
	}

	public bool Sprinting
	{
		get
		{
			return avatarStateMachine != null && avatarStateMachine.GetCurrentState() == ActionCode.SPRINTING;
		}
	}

	public float VerticalElasticityTime
	{
		get
		{
			return physics != null ? physics.VerticalElasticityTime : 0f;
		}
	}

	#endregion

	#region Life cycle

	/// <summary>
	/// Wires the parts. CharBuilder calls it after building the body, and again after a rebuild;
	/// the flags survive a rebuild, so whoever holds them keeps the same object.
	/// </summary>
	public virtual void Initialize()
	{
		trans = transform;
		flags = GetComponent<AvatarFlags>();
		if (!flags)
		{
			flags = gameObject.AddComponent<AvatarFlags>();
		}
		attributes = GetComponent<AvatarAttributes>();
		if (!attributes)
		{
			attributes = gameObject.AddComponent<AvatarAttributes>();
		}
		inventory = GetComponent<AvatarInventory>();
		if (!inventory)
		{
			inventory = gameObject.AddComponent<AvatarInventory>();
		}
		avatarInput = GetComponent<AvatarInput>();
		avatarAnimation = GetComponent<AvatarAnimation>();

		if (avatarGameObject)
		{
			avatarGameObjectDefaultPosition = avatarGameObject.transform.localPosition;
			avatarGameObjectDefaultRotation = avatarGameObject.transform.localRotation;
		}
		if (FlyingHangingTransform)
		{
			flyingHangingTransformDefaultPosition = FlyingHangingTransform.localPosition;
		}

		physics = new AvatarPhysics(this);

		avatarStateMachine = CreateStateMachine();
		avatarStateMachine.Initialize(this);

		if (avatarAnimation)
		{
			avatarAnimation.Initialize();
		}

		initialized = true;
	}

	private AvatarStateMachine CreateStateMachine()
	{
		if (this is GhostAvatar)
		{
			return new GhostStateMachine();
		}
		if (this is NpcAvatar)
		{
			return new NpcStateMachine();
		}
		return new PlayerStateMachine();
	}

	/// <summary>
	/// Brings the rider back to life at its place: a new game also clears the run's counters;
	/// resetState puts the state machine back to its start (a safety spring keeps it running).
	/// </summary>
	public void Reset(bool newGame, bool resetState)
	{
		if (!initialized)
		{
			Initialize();
		}

		if (resetState)
		{
			// leave the current action first, so what it undoes is not undone after the reset
			avatarStateMachine.Stop();
		}

		alive = true;
		RemoveBolt();
		ShowAvatar();
		if (newGame)
		{
			UnequipVehicle();
		}
		if (avatarGameObject && FlyingHangingTransform && avatarGameObject.transform.parent == FlyingHangingTransform)
		{
			RemoveAvatarFromFlyingHangingTransform();
		}
		ResetAvatarTransform();

		flags.Reset(newGame);
		if (newGame && inventory)
		{
			inventory.Reset();
		}
		if (avatarInput)
		{
			avatarInput.Reset();
		}
		physics.EnableCharController();
		physics.Reset();

		if (resetState)
		{
			avatarStateMachine.Reset(ActionCode.SLIDING);
		}

		OnReset(newGame);
	}

	/// <summary>
	/// Leaves the race's start wait (versus).
	/// </summary>
	public void StartRace()
	{
		if (avatarStateMachine.GetCurrentState() == ActionCode.WAITING_VERSUS_START)
		{
			avatarStateMachine.SwitchTo(ActivePlayingState());
		}
	}

	private ActionCode ActivePlayingState()
	{
		switch (ActiveVehicleType)
		{
		case VehicleType.Snowmobile:
			return ActionCode.SNOWMOBILE_SLIDING;
		case VehicleType.Snowball:
			return ActionCode.SNOWBALL_SLIDING;
		case VehicleType.Bird:
			return ActionCode.EQUIP_BIRD;
		}
		return ActionCode.SLIDING;
	}

	public void FixedUpdate()
	{
		if (!initialized || PauseManager.Pause)
		{
			return;
		}
		float dt = Time.deltaTime;

		flags.UpdateTimers(dt);
		if (IsPlayer && Alive)
		{
			flags.UpdateMissionTimes(dt);
		}
		OnUpdateFlags();
		avatarStateMachine.Update(dt);
		OnFixedUpdate();
		UpdateShadow();

		if (avatarInput)
		{
			avatarInput.ConsumeOneShotInput();
		}
	}

	public void Update()
	{
		if (!initialized)
		{
			return;
		}
		OnUpdate();
		if (avatarAnimation && !PauseManager.Pause)
		{
			avatarAnimation.UpdateAnimation();
		}
	}

	/// <summary>
	/// Called before CharBuilder rebuilds the body: what hangs on the old body goes.
	/// </summary>
	public void AvatarAccessoryChanged()
	{
		UnequipVehicle();
		RemoveBolt();
		activeVehicle = null;
		initialized = false;
	}

	#endregion

	#region Hits

	/// <summary>
	/// An item touched the rider: the item reacts, and a trap's killing part kills unless the
	/// rider is invulnerable, a vehicle takes the blow, a shield or luck saves it.
	/// </summary>
	public void ItemHit(Item item, Collider collider)
	{
		if (!Alive || !item)
		{
			return;
		}

		flags.lastItemHit = item;
		flags.lastItemHitTime = Time.time;

		item.HitByAvatar(this, collider);

		// a rail touched from the air is mounted: the rider grinds along its spline
		RailNew rail = item as RailNew;
		if (rail != null && !physics.IsOnFloor())
		{
			rail.OnCollisionEnterWithAvatar(trans.position);
			flags.RailHit(rail.transform, rail.spline, rail.GetDistanceFromContactPoint(), rail.spline.lengthTotal, rail.GetMeshSize() * 0.5f);
		}

		if (item.itemType == ItemType.Trap && !IsActivatingCollider(item, collider))
		{
			TrapHit(item.maxDismemberment);
		}
	}

	private static bool IsActivatingCollider(Item item, Collider collider)
	{
		ItemActivable activable = item as ItemActivable;
		if (activable == null || collider == null || activable.activatingColliders == null)
		{
			return false;
		}
		for (int i = 0; i < activable.activatingColliders.Length; i++)
		{
			if (activable.activatingColliders[i] == collider)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A thrown weapon (an eskimo's spear) reached the rider: it hurts as a trap does.
	/// </summary>
	public void WeaponHit(AvatarDeathType deathType)
	{
		if (!Alive)
		{
			return;
		}
		flags.deathType = deathType;
		TrapHit(1);
	}

	private void TrapHit(int maxDismemberment)
	{
		if (!Alive || flags.IsDamageInvulnerable())
		{
			return;
		}

		if (activeVehicle != null && activeVehicle.damageResistance > 0)
		{
			activeVehicle.VehicleDamaged();
			flags.SetDamageInvulnerabilityTime(attributes.VehicleLostInvulnerabilityTime);
			return;
		}

		if (CanUseShields())
		{
			inventory.ConsumeShield();
			flags.SetDamageInvulnerabilityTime(attributes.ShieldInvulnerabilityTime);
			MissionEventFactory.DispatchMissionEvent(MissionEvent.SHIELD_USED, 1);
			return;
		}

		if (TryLuck())
		{
			flags.SetDamageInvulnerabilityTime(attributes.LuckyBreakInvulnerabilityTime);
			return;
		}

		Kill(flags.deathType, maxDismemberment);
	}

	/// <summary>
	/// Another rider touched this one.
	/// </summary>
	public void AvatarHit(Avatar otherAvatar)
	{
		if (!Alive || !otherAvatar || otherAvatar == this)
		{
			return;
		}
		OnAvatarHitAvatar(otherAvatar);
	}

	public void OnTriggerEnter(Collider other)
	{
		if (!initialized || other == null)
		{
			return;
		}
		Item item = other.GetComponent<Item>();
		if (!item && other.transform.parent)
		{
			item = other.transform.parent.GetComponent<Item>();
		}
		if (item)
		{
			ItemHit(item, other);
		}
	}

	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (!initialized || hit.collider == null)
		{
			return;
		}
		Item item = hit.collider.GetComponent<Item>();
		if (item && item != flags.lastItemHit)
		{
			ItemHit(item, hit.collider);
		}
		else if (item)
		{
			flags.lastItemHitTime = Time.time;
		}
	}

	/// <summary>
	/// Kills the rider; the state machine's death events take it from here.
	/// </summary>
	public void Kill(AvatarDeathType deathType, int maxDismemberment = 1)
	{
		if (!Alive)
		{
			return;
		}
		alive = false;
		flags.deathType = deathType;
		flags.maxDismemberment = maxDismemberment;
		flags.deadTime = 0f;
		flags.killedOnChunk = physics.lastChunkBelowHitInfo.chunk;
		flags.usedSafetySpringsSinceLastDead = 0;
		OnKilled();
	}

	public bool ResistsHitWall()
	{
		return activeVehicle != null && activeVehicle.HasFuel && activeVehicle.damageResistance > 0;
	}

	/// <summary>
	/// -1 when what was smacked is on the rider's left, 1 on its right.
	/// </summary>
	public float GetSmackDirection(Transform other)
	{
		Vector3 toOther = other.position - trans.position;
		return Vector3.Dot(toOther, trans.right) < 0f ? -1f : 1f;
	}

	#endregion

	#region Consumables and luck

	public bool CanUseShields()
	{
		return IsPlayer && inventory != null && inventory.GetShields() > 0;
	}

	public bool CanUseLuckyBreakClover()
	{
		return IsPlayer && inventory != null && inventory.GetLuckyBreakClovers() > 0;
	}

	public bool CanUseSafetySprings()
	{
		return IsPlayer && inventory != null && inventory.GetSafetySprings() > 0
			&& flags.usedSafetySpringsSinceLastDead < MAX_SAFETY_SPRINGS_PER_LIFE;
	}

	/// <summary>
	/// The lucky break: the rider's luck, raised by a clover (which is then spent), against a
	/// random draw.
	/// </summary>
	public bool TryLuck()
	{
		if (!IsPlayer)
		{
			return false;
		}
		float luck = attributes.Luck;
		bool clover = CanUseLuckyBreakClover();
		if (clover)
		{
			luck += attributes.LuckCloverAdd;
		}
		if (Random.value < luck)
		{
			if (clover)
			{
				inventory.ConsumeLuckyBreakClover();
			}
			MissionEventFactory.DispatchMissionEvent(MissionEvent.GOT_LUCKY_BREAK, 1);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Called when a resurrected rider is back on the track.
	/// </summary>
	public void Resurrected()
	{
		flags.resurrected = false;
		flags.usedSafetySpringsSinceLastDead = 0;
	}

	#endregion

	#region Score

	public void AddSkullies(int amount, PickupLocationType skullyLocation)
	{
		flags.collectedCoins += amount;
		flags.collectedCoinsCombo += amount;
		if (MonoBehaviorSingleton<TrackManager>.Instance && MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal)
		{
			flags.collectedCoinsPortal += amount;
		}
		OnAddSkullies(amount, skullyLocation);
	}

	public void AddPoints(int amount)
	{
		flags.score += amount;
		OnAddPoints(amount);
	}

	public void IncreaseTravelledDistance(float amount)
	{
		if (amount <= 0f)
		{
			return;
		}
		flags.travelledDistance += amount;
		flags.travelledDistancePartial += amount;
		flags.travelledDistanceSinceLastAccident += amount;
		flags.travelledDistanceSinceLastAccidentPartial += amount;

		switch (avatarStateMachine.GetCurrentState())
		{
		case ActionCode.SPRINTING:
			flags.sprintingDistance += amount;
			flags.sprintingDistancePartial += amount;
			break;
		case ActionCode.WARP:
			flags.warpDistance += amount;
			flags.warpDistancePartial += amount;
			break;
		case ActionCode.GRINDING:
			flags.grindDistance += amount;
			flags.grindDistancePartial += amount;
			break;
		}

		if (activeVehicle != null && activeVehicle.IsActive())
		{
			flags.vehicleDistance += amount;
			flags.vehicleDistancePartial += amount;
		}

		OnIncreaseTravelledDistance(amount);
	}

	#endregion

	#region Vehicles

	public Vehicle EquipVehicle(VehicleType vehicleType)
	{
		if (vehicleType == VehicleType.None)
		{
			UnequipVehicle();
			return null;
		}
		Vehicle vehicle = MonoBehaviorSingleton<VehicleFactory>.Instance.CreateVehicle(vehicleType, characterCustomization);
		return EquipVehicle(vehicle);
	}

	/// <summary>
	/// Puts the vehicle on the rider at its bind point, replacing the one it had.
	/// </summary>
	public Vehicle EquipVehicle(Vehicle vehicle)
	{
		if (vehicle == null)
		{
			return null;
		}
		Vehicle previousVehicle = activeVehicle;
		if (previousVehicle != null && previousVehicle != vehicle)
		{
			previousVehicle.VehicleDeactivated();
			previousVehicle.Unequip();
		}

		Transform vehicleTransform = vehicle.transform;
		SelectedVehicleBindPoint bindPoint = null;
		Transform parent = trans;
		switch (vehicle.vehicleType)
		{
		case VehicleType.Snowmobile:
			bindPoint = snowmobileBindPoint;
			break;
		case VehicleType.Jetpack:
		case VehicleType.JetpackBomb:
			bindPoint = jetpackBindPoint;
			Transform hips = avatarSkeletonRootTransform ? FindBone("Character1_Hips", avatarSkeletonRootTransform) : null;
			if (hips)
			{
				parent = hips;
			}
			break;
		case VehicleType.Bird:
			bindPoint = birdBindPoint;
			break;
		}
		vehicleTransform.parent = parent;
		if (bindPoint != null)
		{
			vehicleTransform.localPosition = bindPoint.localPosition;
			vehicleTransform.localRotation = bindPoint.localRotation;
			vehicleTransform.localScale = bindPoint.localScale;
		}
		else
		{
			vehicleTransform.localPosition = Vector3.zero;
			vehicleTransform.localRotation = Quaternion.identity;
		}

		activeVehicle = vehicle;
		vehicle.AddedToAvatar(this);
		OnVehicleEquipped(vehicle, previousVehicle);
		return vehicle;
	}

	public void UnequipVehicle()
	{
		if (activeVehicle == null)
		{
			return;
		}
		Vehicle vehicle = activeVehicle;
		activeVehicle = null;
		if (vehicle)
		{
			vehicle.VehicleDeactivated();
			vehicle.Unequip();
		}
	}

	public void UnequipJetpack()
	{
		if (ActiveVehicleType == VehicleType.Jetpack || ActiveVehicleType == VehicleType.JetpackBomb)
		{
			UnequipVehicle();
		}
	}

	public void HideVehicle()
	{
		if (activeVehicle)
		{
			activeVehicle.Hide();
		}
	}

	public void ShowVehicle()
	{
		if (activeVehicle)
		{
			activeVehicle.Show();
		}
	}

	#endregion

	#region Body

	public void HideSnowboard()
	{
		if (avatarSnowboardRenderer)
		{
			avatarSnowboardRenderer.enabled = false;
		}
	}

	public void ShowSnowboard()
	{
		if (avatarSnowboardRenderer)
		{
			avatarSnowboardRenderer.enabled = true;
		}
	}

	public void HideAvatar()
	{
		if (avatarGameObject)
		{
			avatarGameObject.SetActive(false);
		}
		if (shadow)
		{
			shadow.SetActive(false);
		}
		HideVehicle();
	}

	public void ShowAvatar()
	{
		if (avatarGameObject)
		{
			avatarGameObject.SetActive(true);
		}
		ShowVehicle();
	}

	/// <summary>
	/// The warp: the body gives way to a bolt of light.
	/// </summary>
	public void ReplaceAvatarWithBolt()
	{
		if (avatarGameObject)
		{
			avatarGameObject.SetActive(false);
		}
		if (!warpBolt && warpBoltPrefab)
		{
			warpBolt = (GameObject)Instantiate(warpBoltPrefab);
			warpBolt.transform.parent = trans;
			warpBolt.transform.localPosition = Vector3.zero;
			warpBolt.transform.localRotation = Quaternion.identity;
		}
		if (warpBolt)
		{
			warpBolt.SetActive(true);
		}
	}

	public void RemoveBolt()
	{
		if (warpBolt)
		{
			Destroy(warpBolt);
			warpBolt = null;
			if (avatarGameObject)
			{
				avatarGameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The bird carries the body: it hangs from the hanging point, where it is now.
	/// </summary>
	public void MoveAvatarInsideFlyingHangingTransform()
	{
		if (avatarGameObject && FlyingHangingTransform)
		{
			avatarGameObject.transform.parent = FlyingHangingTransform;
		}
	}

	public void RemoveAvatarFromFlyingHangingTransform()
	{
		if (avatarGameObject)
		{
			avatarGameObject.transform.parent = trans;
		}
		if (FlyingHangingTransform)
		{
			FlyingHangingTransform.localPosition = flyingHangingTransformDefaultPosition;
			FlyingHangingTransform.localRotation = Quaternion.identity;
		}
		ResetAvatarTransform();
	}

	public void ResetAvatarTransform()
	{
		if (avatarGameObject)
		{
			avatarGameObject.transform.localPosition = avatarGameObjectDefaultPosition;
			avatarGameObject.transform.localRotation = avatarGameObjectDefaultRotation;
		}
	}

	/// <summary>
	/// Looks for the bone named boneName under root, depth first.
	/// </summary>
	public Transform FindBone(string boneName, Transform root)
	{
		if (!root)
		{
			return null;
		}
		if (root.name == boneName)
		{
			return root;
		}
		for (int i = 0; i < root.childCount; i++)
		{
			Transform found = FindBone(boneName, root.GetChild(i));
			if (found)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Lays the blob shadow on the floor below the rider.
	/// </summary>
	public void UpdateShadow()
	{
		if (!shadow || QualityManager.HasShadows())
		{
			return;
		}
		TrackChunkHitInfo info = physics.lastChunkBelowHitInfo;
		bool visible = Alive && info.chunk != null && info.hitDistance >= 0f && info.hitDistance < AvatarAttributes.MAX_FLOOR_DISTANCE
			&& (!avatarGameObject || avatarGameObject.activeSelf);
		if (shadow.activeSelf != visible)
		{
			shadow.SetActive(visible);
		}
		if (visible)
		{
			Vector3 normal = info.hitNormal.sqrMagnitude > 0.01f ? info.hitNormal.normalized : Vector3.up;
			shadow.transform.position = info.hitPoint + normal * AvatarAttributes.SHADOW_FLOOR_DISTANCE;
			Vector3 forward = Vector3.ProjectOnPlane(trans.forward, normal);
			if (forward.sqrMagnitude > 0.0001f)
			{
				shadow.transform.rotation = Quaternion.LookRotation(forward.normalized, normal);
			}
		}
	}

	#endregion

	#region Hooks

	protected virtual void OnReset(bool newGame)
	{
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnFixedUpdate()
	{
	}

	protected virtual void OnUpdateFlags()
	{
	}

	protected virtual void OnIncreaseTravelledDistance(float amount)
	{
	}

	protected virtual void OnAddSkullies(int amount, PickupLocationType skullyLocation)
	{
	}

	protected virtual void OnAddPoints(int amount)
	{
	}

	protected virtual void OnVehicleEquipped(Vehicle vehicle, Vehicle previousVehicle)
	{
	}

	protected virtual void OnAvatarHitAvatar(Avatar otherAvatar)
	{
	}

	protected virtual void OnKilled()
	{
	}

	#endregion
}
