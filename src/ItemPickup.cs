/*
 * Collectable items and their variants. ItemPickup resets itself on init. On the first avatar hit
 * allowed past the collection lock it marks itself collected and applies the OnPickedUp reward. It
 * then flies toward the avatar while shrinking until it arrives or a second passes, and
 * DisablePickup pools or hides it. Thrown pickups get a rigidbody, are kept on the track and
 * explode when their lifetime ends. ItemPoints, ItemShield and ItemSkully apply rewards.
 * ItemSpawner, once a player picks it up, drops a weaving line of randomly chosen items along the
 * track ahead.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerCollisionReceiver))]
public class ItemPickup : Item
{
	/// <summary>
	/// Collected items shrink toward this uniform scale at FOLLOW_TARGET_SCALE_SPEED units per
	/// second while following the avatar.
	/// </summary>
	private const float FOLLOW_TARGET_SCALE = 0.25f;
	private const float FOLLOW_TARGET_SCALE_SPEED = 10.0f;
	/// <summary>
	/// Follow speed grows by this much per second, so after 0.1 s the item moves at about 40 units
	/// per second.
	/// </summary>
	private const float FOLLOW_TARGET_ACCELERATION = 400.0f;
	/// <summary>
	/// The follow ends after this many seconds even if the avatar has not been reached.
	/// </summary>
	private const float MAX_FOLLOW_TIME = 1.0f;
	private const float SPAWN_ANIMATION_TIME = 0.1f;

	public GameObject model;
	public PlayerCollisionReceiver playerCollisionReceiver;
	public Vector3 spawnOffset;
    /// <summary>
    /// Degrees per second around the up axis, applied to the model only.
    /// </summary>
    public float RotationSpeed = 360;
    public float physicsColliderRadius = 1.0f;

	/// <summary>
	/// Set false when the follow ends, which stops all per-frame work in Update.
	/// </summary>
	protected bool modelActive = true;
    /// <summary>
    /// Chooses between deactivating the whole object and hiding only the model once collected.
    /// ItemSpawner clears it so its Update keeps running.
    /// </summary>
    protected bool disableAfterCollected = true;

	private bool collected;
	private Transform transformToFollow;
	private Vector3 followPosition;
	private Vector3 followScale;
	private float followSpeed;
	private float followTime;
	private float lifeTime;
	private CoinPickupEffect pickupEffect;
	private Transform modelTransform;
	private Quaternion modelFirstRotation;
	private Vector3 modelFirstScale;
	/// <summary>
	/// Saved in Awake so OnInit can undo the 1.5x enlargement made by SetSpawnedOnAir.
	/// </summary>
	private float playerCollisionReceiverRadius;
	private bool updateRotation;
	private bool playSpawnAnimation;
	private float spawnAnimationTime;
	/// <summary>
	/// Hits are ignored while this is above zero. It counts down every frame while the model is
	/// active.
	/// </summary>
	private float disableCollectionTime;
    protected bool returnToPoolAfterCollected;
	protected bool physicsEnabled;
    protected Rigidbody rb;
    protected SphereCollider sphereCollider;
	private static Vector3 FOLLOW_TARGET_SCALE_VECTOR = new Vector3(FOLLOW_TARGET_SCALE, FOLLOW_TARGET_SCALE, FOLLOW_TARGET_SCALE);
	protected bool spawnedOnAir;
    protected Vector3 originalSpawnPosition;

	public override void Awake()
	{
		base.Awake();
		// The model's first pose is cached once so every reuse of the instance starts from it.
		this.modelTransform = model.transform;
		this.modelFirstRotation = modelTransform.localRotation;
		this.modelFirstScale = modelTransform.localScale;
		playerCollisionReceiverRadius = playerCollisionReceiver.radius;
    }

    public void Start()
	{
		// Start runs once per object. With no effect container, the pickup has no pickup effect,
		// and the rotation setting is read from quality only here.
		PlayerAvatarEffects fxContainer = CharHelper.GetAvatar().fxContainer;
		if (fxContainer != null)
		{
			pickupEffect = fxContainer.coinFX;
		}
		updateRotation = QualityManager.HasRotatePickups();
	}
	
	/// <summary>
	/// Prepares a pooled instance for reuse. Every field the pickup logic changes is reset here, so
	/// new state needs a reset line too.
	/// </summary>
	protected override void OnInit()
	{
		// Clear x and z rotations
		Vector3 rotation = trans.rotation.eulerAngles;
		if (rotation.x != 0 || rotation.z != 0)
		{
			rotation.x = 0;
			rotation.z = 0;
			trans.rotation = Quaternion.Euler(rotation);
		}

		// Clear scaling
        if (trans.localScale != Vector3.one)
		    trans.localScale = Vector3.one;

        // Spawn position with offset
        originalSpawnPosition = trans.position;
        // The unshifted position is kept before the offset is applied.
        if (spawnOffset != Vector3.zero)
        {
            trans.position = trans.position + spawnOffset;
        }

        // Reset initial state
		modelTransform.gameObject.SetActive(true);
		modelTransform.localRotation = modelFirstRotation;
		modelTransform.localScale = modelFirstScale;
		modelActive = true;
		collected = false;
		transformToFollow = null;
		followSpeed = 0;
		followTime = 0;
		playSpawnAnimation = false;
		spawnAnimationTime = 0;
		disableCollectionTime = 0;
        spawnedOnAir = false;
        returnToPoolAfterCollected = false;
        lifeTime = float.MaxValue;
		playerCollisionReceiver.radius = playerCollisionReceiverRadius;
		playerCollisionReceiver.EnableDetection();
        playerCollisionReceiver.EnableFixedPosition();
		// Removes any rigidbody and collider left from an earlier throw.
		DisablePhysics();
	}
	
	public void EnableCollection()
	{
		playerCollisionReceiver.EnableDetection();
	}
	
	public void DisableCollection()
	{
		playerCollisionReceiver.DisableDetection();
	}

    /// <summary>
    /// Hits are ignored for the first disableCollectionTime seconds. Once collected or expired, the
    /// item goes back to the pool instead of being deactivated.
    /// </summary>
    public void Throw(Vector3 velocity, Vector3 angularVelocity, float disableCollectionTime = 1.0f, float maxLifeTime = 20.0f)
    {
        DisableCollectionForTime(disableCollectionTime);
        EnableReturnToPoolAfterCollected();
        EnablePhysics(velocity, angularVelocity);
        EnableCollection();
        SetLifeTime(maxLifeTime);
    }

    public void EnablePhysics(Vector3 velocity, Vector3 angularVelocity)
    {
        if (!physicsEnabled)
        {
            sphereCollider = gameObject.AddComponent<SphereCollider>();
            sphereCollider.radius = physicsColliderRadius;
            rb = gameObject.AddComponent<Rigidbody>();
            // The collision receiver's fixed position is switched off while the rigidbody moves
            // the item; OnInit switches it back on.
            playerCollisionReceiver.DisableFixedPosition();
            physicsEnabled = true;
        }
        
        rb.velocity = velocity;
        rb.angularVelocity = angularVelocity;
    }

    public void DisablePhysics()
    {
        if (physicsEnabled)
        {
            // Destroy is deferred to the end of the frame, so the fields are nulled at once and
            // physicsEnabled guards any later use.
            Destroy(rb);
            Destroy(sphereCollider);
            rb = null;
            sphereCollider = null;
            physicsEnabled = false;
        }
    }

    public void DisableCollectionForTime(float time)
    {
        disableCollectionTime = time;
    }

    public void EnableReturnToPoolAfterCollected()
    {
        returnToPoolAfterCollected = true;
    }

    public void SetLifeTime(float lifeTime)
    {
        this.lifeTime = lifeTime;
    }

    public void SetSpawnedOnAir()
	{
		spawnedOnAir = true;
		// For example, a radius of 1 becomes 1.5; OnInit restores the saved radius.
		playerCollisionReceiver.radius = playerCollisionReceiverRadius * 1.5f;
	}
	
	public PickupLocationType GetSpawnLocation()
	{
		if (spawnedOnAir)
		{
			return PickupLocationType.Air;
		}
		return PickupLocationType.Floor;
	}

    protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		// A collected item ignores further hits, and the lock must have run out; it may already be
		// negative.
		if (!collected && disableCollectionTime <= 0.0f)
		{
			collected = true;
			transformToFollow = avatar.trans;
			followPosition = trans.position;
			followScale = trans.localScale;
			// An avatar in MOB_FINISHED still draws the item toward it and makes it disappear, but
			// gets no event, vehicle lock or reward.
			if(avatar.avatarStateMachine.GetCurrentState() != ActionCode.MOB_FINISHED)
			{	
				// The mission event checks the PlayerAvatar type, while the rewards check
				// IsPlayer.
				if (avatar is PlayerAvatar)
				{
	                MissionEventFactory.DispatchItemCollectedEvent(this);
	            }
	            if(spawnedOnAir && avatar.IsPlayer && avatar.ActiveVehicle != null && avatar.ActiveVehicle.CanFly)
	            {
	                // For air pickups by a flying vehicle, LockPositionY gets the avatar's current
	                // height and 0.5.
	                avatar.ActiveVehicle.LockPositionY(avatar.trans.position.y, 0.5f);
	            }
				OnPickedUp(avatar);
			}
		}
	}
	
	protected virtual void OnPickedUp(Avatar avatar)
	{
	}
	
	public void PlaySpawnAnimation()
	{
		playSpawnAnimation = true;
		// Starts at 1% of the first scale; UpdateSpawnAnimation grows it back.
		modelTransform.localScale = modelFirstScale * 0.01f;
		spawnAnimationTime = 0.01f;
	}
	
	public virtual void Update()
	{
		if (PauseManager.Pause)
			return;

		if (modelActive)
		{
			// Keeps counting below zero; only its sign is checked.
			disableCollectionTime -= Time.deltaTime;
			if (updateRotation)
				UpdateRotation();
			// Spawn animation, track restriction and lifetime run only before collection, so an
			// expiry cannot fire during the follow.
			if (!collected)
			{
				if (playSpawnAnimation)
					UpdateSpawnAnimation();
                if (physicsEnabled)
                    RestrictMovementToTrack();
				UpdateLifeTime();
			}
			else if (transformToFollow)
			{
				UpdateFollowAnimation();
			}
		}
	}

    private void RestrictMovementToTrack()
    {
        TrackChunkHitInfo trackInfo = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkBelowInfoWithoutPlatforms(trans.position, Vector3.down, trans.forward, sphereCollider.radius);
        if (trackInfo.chunk != null && Mathf.Abs(trackInfo.pathTangetDistance) > trackInfo.waypoint.halfWidth)
        {
            float dot = Vector3.Dot(rb.velocity, trackInfo.waypoint.tangent);
            if (Mathf.Sign(trackInfo.pathTangetDistance) == Mathf.Sign(dot))
            {
                // Mirrors the outward velocity component, in the same way as ItemBomb.
                rb.velocity -= trackInfo.waypoint.tangent * dot * 2.0f;
            }
        }
    }
	
	private void UpdateRotation()
	{
        // Items moved by physics are not spun here.
        if (!physicsEnabled)
            modelTransform.localRotation = Quaternion.AngleAxis(RotationSpeed * Time.deltaTime, Vector3.up) * modelTransform.localRotation;

	}
	
	private void UpdateSpawnAnimation()
	{
		spawnAnimationTime += Time.deltaTime;
		if (spawnAnimationTime < SPAWN_ANIMATION_TIME)
		{
			// Linear growth; at 0.05 s the scale is half of modelFirstScale.
			modelTransform.localScale = modelFirstScale * spawnAnimationTime / SPAWN_ANIMATION_TIME;
		}
		else
		{
			playSpawnAnimation = false;
			modelTransform.localScale = modelFirstScale;
		}
	}
	
	private void UpdateFollowAnimation()
	{
		followTime += Time.deltaTime;
		// Speed grows linearly, so the step per frame, deltaTime times followSpeed, also grows.
		followSpeed += Time.deltaTime * FOLLOW_TARGET_ACCELERATION;
		
		// The target is read every frame, so the item tracks a moving avatar.
		Vector3 targetPosition = transformToFollow.position;
		followPosition = Vector3.MoveTowards(followPosition, targetPosition, Time.deltaTime * followSpeed);
		followScale = Vector3.MoveTowards(followScale, FOLLOW_TARGET_SCALE_VECTOR, Time.deltaTime * FOLLOW_TARGET_SCALE_SPEED);
		
		trans.position = followPosition;
		trans.localScale = followScale;
		
		// Exact equality works because MoveTowards returns the target itself once it is within one
		// step.
		if (followPosition == targetPosition || followTime > MAX_FOLLOW_TIME)
		{
			transformToFollow = null;
			modelActive = false;
			if (pickupEffect != null)
			{
				pickupEffect.OnItemPickUp();
			}
			
			DisablePickup();
		}
	}

	private void UpdateLifeTime()
	{
		if (lifeTime != float.MaxValue)
		{
            lifeTime -= Time.deltaTime;
            if (lifeTime < 0.0f)
            {
                MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayExplosion(trans.position);
                DisablePickup();
            }
		}
	}

	/// <summary>
	/// Order matters: pooling wins, then deactivating the object, and otherwise only the model is
	/// hidden, as for a spawner.
	/// </summary>
	protected void DisablePickup()
	{
        if (returnToPoolAfterCollected)
        {
            ReturnToPool();
        }
        else if (disableAfterCollected)
        {
            gameObject.SetActive(false);
        }
        else
        {
            modelTransform.gameObject.SetActive(false);
        }
	}
	
	public override void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(transform.position, physicsColliderRadius);
    }
}

public class ItemPoints : ItemPickup
{
	public int points = 100;

	protected override void OnPickedUp(Avatar avatar)
	{
		if (avatar.IsPlayer)
		{
			// Static so spawner variants can give the same reward without an ItemPoints instance.
			OnPointsPickedUpByPlayer(points);
		}
	}

	public static void OnPointsPickedUpByPlayer(int points)
	{
		// The points always go to the avatar from CharHelper, not to the argument avatar.
		CharHelper.GetAvatar().score.OnItemAddPoints(points);
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_POINTS);
	}
}

public class ItemShield : ItemPickup
{
	protected override void OnPickedUp(Avatar avatar)
	{
		// The counter and shield are added for any avatar; only the sound is for the player.
		avatar.flags.collectedShields++;
		avatar.inventory.AddShield();
		if (avatar.IsPlayer)
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_PICKUP_SHIELD);
		}
	}
}

public class ItemSkully : ItemPickup
{
	private const float PICKUP_SOUND_MIN_PITCH = 0.75f;
	private const float PICKUP_SOUND_MAX_PITCH = 1.25f;
	private const float PICKUP_SOUND_PITCH_INCREASE = 0.05f;
	private const float PICKUP_SOUND_MAX_DELAY = 1.0f;
	
	/// <summary>
	/// Shared across all skullies, so pickups in quick succession form one rising-pitch chain.
	/// </summary>
	private static float lastSkullyPickupTime = 0.0f;
	private static float skullyPickupPitch = 1.0f;

	protected override void OnPickedUp(Avatar avatar)
	{
		if (avatar.IsPlayer)
		{
			OnSkullyPickedUpByPlayer(avatar, GetSpawnLocation());
		}
	}

	public static void OnSkullyPickedUpByPlayer(Avatar avatar, PickupLocationType pickupLocation)
	{
		PlaySkullySound();
		avatar.AddSkullies(1, pickupLocation);
	}

	public static void PlaySkullySound()
	{
		SoundChannel channel = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_PICKUP_SKULLY);
		if (channel != null)
		{
			// Uses real time, so time scale does not affect it. A pickup more than 1 s after the
			// last starts at 0.75. Quicker ones add 0.05 each, giving 0.80, 0.85 and so on, capped
			// at 1.25. Nothing changes when no channel was returned.
			if (Time.realtimeSinceStartup > lastSkullyPickupTime + PICKUP_SOUND_MAX_DELAY)
			{
				skullyPickupPitch = PICKUP_SOUND_MIN_PITCH;
			}
			else
			{
				skullyPickupPitch += PICKUP_SOUND_PITCH_INCREASE;
				skullyPickupPitch = Mathf.Clamp(skullyPickupPitch, PICKUP_SOUND_MIN_PITCH, PICKUP_SOUND_MAX_PITCH);
			}
			lastSkullyPickupTime = Time.realtimeSinceStartup;
			channel.Pitch = skullyPickupPitch;
		}
	}
}

/// <summary>
/// One entry in a spawner's item table; GetNextItemId consumes the entries in order.
/// </summary>
[System.Serializable]
public class ItemSpawnerProbability
{
	public string itemId;
	public float probability;
}

public class ItemSpawner : ItemPickup
{
    [HideInInspector]
	public int itemsToSpawn = 10;
    [HideInInspector]
	public float distanceBetweenItems = 10.0f;
    [HideInInspector]
	public float oscilationLength = 2.0f;
    [HideInInspector]
	public float oscilationFrequency = 1.0f;
    [HideInInspector]
    public float timeBetweenSpawns = 0.15f;
    [HideInInspector]
	public ItemSpawnerProbability[] itemsProbabilities;

	private bool spawning = false;
	private float spawningTime = 0.0f;
	/// <summary>
	/// Items left to place in the current run.
	/// </summary>
	private int spawningItemsCouns = 0;
	private float spawningOscilationAngle = 0.0f;
	private float spawningOscilationDeltaAngle = 0.0f;
	private float spawningPositionY = 0.0f;
	private Vector3 spawningPositionOffset = Vector3.zero;
	private TrackChunkHitInfo spawningHitInfo;
    private TrackPath spawnerPath;
	private bool firstSpawn;

	public override void Awake()
	{
		base.Awake();
		// After collection only the model is hidden, so the object stays active and its Update can
		// run the spawning.
		disableAfterCollected = false;
	}

	/// <summary>
	/// Stops any spawning run and forgets the path.
	/// </summary>
	protected override void OnReset()
	{
        spawning = false;
        spawnerPath = null;
	}
	
	protected override void OnInit()
	{
		base.OnInit();
        // Spawning stops if the track's current path differs from this one.
        spawnerPath = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath;
        // The spawner always counts as an air pickup, with the enlarged receiver radius.
        SetSpawnedOnAir();
	}
	
	protected override void OnPickedUp(Avatar avatar)
	{
		base.OnPickedUp(avatar);
		if (avatar.IsPlayer)
		{
			// Spawning starts from the chunk under the avatar; with no chunk, nothing is spawned.
			spawningHitInfo = avatar.physics.lastChunkBelowHitInfo;
			if (spawningHitInfo.chunk != null)
			{
				spawning = true;
				firstSpawn = true;
				spawningItemsCouns = itemsToSpawn;
				// For example, a frequency of 1 with 10 items gives 2π/10 per item, one full sine
				// cycle over the line.
				spawningOscilationDeltaAngle = Mathf.PI * 2.0f * oscilationFrequency / itemsToSpawn;
				spawningOscilationAngle = 0.0f;
				// The first item comes after one interval.
				spawningTime = timeBetweenSpawns;
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if (PauseManager.Pause)
			return;

		if (spawning)
		{
			spawningTime -= Time.deltaTime;
            if (MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath == spawnerPath)
            {
                AddItems();
            }
            else
            {
                spawning = false;
            }
            // Spawning ends when the run completes, when no chunk lies ahead or when the path
            // changes, and the whole object is then deactivated.
            if (!spawning)
            {
                gameObject.SetActive(false);
            }
		}
	}
	
	private void AddItems()
	{
		// Catches up on long frames. With interval 0.15 and a 0.35 s frame the timer goes 0.15,
		// -0.20, -0.05, 0.10, so two items are placed.
		while (spawningTime <= 0.0f && spawning)
		{
			if (firstSpawn)
			{
				firstSpawn = false;
				// Sampled once, so the whole line keeps the avatar's height and offset from the
				// waypoint at the first spawn.
				spawningPositionY = CharHelper.GetAvatarPosition().y;
				spawningPositionOffset = CharHelper.GetAvatarPosition() - spawningHitInfo.waypoint.position;
			}
			
			spawningTime += timeBetweenSpawns;
			// Each item is placed distanceBetweenItems further along than the previous one.
			spawningHitInfo = spawnerPath.GetChunkAheadInfo(spawningHitInfo.chunk, spawningHitInfo.waypoint.trackDistanceAbsolute, distanceBetweenItems);
			if (spawningHitInfo.chunk != null)
			{
                Vector3 tangent = spawningHitInfo.waypoint.tangent;
                // Flattened and normalized so the sideways weave stays level.
                tangent.y = 0;
                tangent.Normalize();
				string itemId = GetNextItemId();

				// An empty id places nothing, but the angle and count still advance.
				if (itemId != string.Empty)
				{
					// The amplitude grows from zero. With length 2 and 10 items, after 2 spawned
					// it is 2·2/10 = 0.4, scaled by the sine.
					float xOffset = oscilationLength * (itemsToSpawn - spawningItemsCouns) / itemsToSpawn;
					Vector3 position = spawningHitInfo.waypoint.position + spawningPositionOffset + tangent * xOffset*UnityEngine.Mathf.Sin(spawningOscilationAngle);
					
					// Y pos update
					position.y = spawningPositionY;
					
					Item item = MonoBehaviorSingleton<ItemFactory>.Instance.CreateItem(itemId, position, Quaternion.identity, Vector3.one, false);
					if (item)
					{
						// Registers the item with the chunk's behaviour.
						spawnerPath.GetChunkBehavior(spawningHitInfo.chunk).AddItem(item);
						if (item is ItemPickup)
						{
							ItemPickup itemPickup = (ItemPickup)item;
							// Spawned pickups count as air pickups and pop in from 1% scale.
							itemPickup.SetSpawnedOnAir();
							itemPickup.PlaySpawnAnimation();
						}
					}
					
				}
				
				spawningOscilationAngle += spawningOscilationDeltaAngle;
				spawningItemsCouns--;
				if (spawningItemsCouns <= 0)
				{
					spawning = false;
				}
			}
			else
			{
				spawning = false;
			}
		}
	}
	
	private string GetNextItemId()
	{
		// Cumulative pick. With probabilities 0.5, 0.3, 0.2 and a value of 0.6, the first check
		// fails, 0.1 < 0.3 picks the second. The last entry takes any remainder. An empty table
		// gives string.Empty.
		float newRandomValue = Random.value;
		for (int idx = 0; idx < itemsProbabilities.Length; ++idx)
		{
			if (newRandomValue < itemsProbabilities[idx].probability || idx == itemsProbabilities.Length - 1)
			{
				return itemsProbabilities[idx].itemId;
			}
			else
			{
				newRandomValue -= itemsProbabilities[idx].probability;
			}
		}
		return string.Empty;
	}
}
