/* The avatar's run state shared by its actions and events: what it hit this step (vehicles,
 * accelerators, warps, portals, rails, acid, lava), the timers of its actions, its death, and
 * the counters of the run (distances, coins, score). Items set the hits; the action that takes
 * a hit calls its ...Handled method. A component of the avatar, so that it outlives a rebuild of
 * the avatar's body. */
using UnityEngine;

/// <summary>
/// Items and triggers set the hit fields through the methods below. Each hit stays true until the
/// action that takes it calls the matching ...Handled method or Reset runs. The extra data a hit
/// carries (durations, multipliers, spline, rotation) is never cleared on handling, so it stays
/// readable afterwards.
/// </summary>
public class AvatarFlags : MonoBehaviour
{
	/// <summary>
	/// How long, in seconds, smackedNpc stays true after SmackedNpc; UpdateTimers counts it down.
	/// </summary>
	private const float SMACK_TIME = 0.5f;

	// run counters
	public int score;
	public int collectedCoins;
	public int collectedCoinsCombo;
	public int collectedCoinsPortal;
	public int collectedBucks;
	public int collectedLifes;
	public int collectedShields;
	public int collectedMysteryBoxes;
	public float nitroFuel;
	public float adrenaline;
	public float adrenalineTime;
	/// <summary>
	/// The ...Partial fields gather an amount until a whole unit has built up for a mission report,
	/// while the field without the suffix keeps the running total.
	/// </summary>
	public float adrenalineTimePartial;
	/// <summary>
	/// Only the whole seconds are taken off when reported, so the fraction carries into the next
	/// second.
	/// </summary>
	public float aliveTimePartial;
	public float airTimeTotal;
	public float airTimePartial;

	public float travelledDistance;
	public float travelledDistancePartial;
	public float travelledDistanceSinceLastAccident;
	public float travelledDistanceSinceLastAccidentPartial;
	public float sprintingDistance;
	public float sprintingDistancePartial;
	public float grindDistance;
	public float grindDistancePartial;
	public float warpDistance;
	public float warpDistancePartial;
	public float vehicleDistance;
	public float vehicleDistancePartial;
	public float reaperCloseDistance;
	public float reaperCloseDistancePartial;

	// time since the rider was last put on the track
	public float lifeTime;

	// motion
	public float maxSpeedMultiplier = 1f;
	public float accelerationMultiplier = 1f;
	public float gravityMultiplier = 1f;
	public float airTime;
	public float lastOnFloorTime;
	public TrackChunk lastOnFloorChunk;
	/// <summary>
	/// Starts at -1, and Reset puts it back to -1 on both a new game and a respawn.
	/// </summary>
	public float lastJumpStartButtonPressedTime = -1f;
	public Vector3 jumpFromPosition;
	public float timeBelowMinSpeed;
	public float sprintingTimer;
	public float brakingTime;
	public float brakingDirection;

	// hits and impacts
	public float sideImpactSpeed;
	public float sideImpactInvulnerabilityTime;
	/// <summary>
	/// Reset leaves this timer alone, so invulnerability granted just before a respawn carries over
	/// into it.
	/// </summary>
	public float damageInvulnerabilityTime;
	public float hitRecoveryTime;
	public float hitWallStateTime;
	public float hitWallBounceDirection;
	public Item lastItemHit;
	public float lastItemHitTime;
	public bool smackedNpc;
	public float smackedNpcDirection;
	/// <summary>
	/// Written only by SmackedNpc and Reset, and read only by UpdateTimers to end the smack.
	/// </summary>
	private float smackedNpcTime;

	public bool vehicleHit;
	public VehicleType vehicleHitVehicleType;
	public Vehicle vehicleHitVehicle;

	public bool acceleratorHit;
	public float acceleratorHitDuration;
	public float acceleratorHitVelocityMultiplier;
	public float acceleratorHitAccelerationMultiplier;
	public float acceleratorHitGravityMultiplier;
	public bool acceleratorHitUseNewRotation;
	/// <summary>
	/// Identity until the first AcceleratorHit, so reading it before any hit gives no turn.
	/// </summary>
	public Quaternion acceleratorHitNewRotation = Quaternion.identity;
	public float acceleratorTime;

	public bool warpHit;
	public float warpHitDuration;
	public float warpHitSpeed;
	public bool warpHitConsumeEarlyStart;
	public float warpTime;
	public bool exitWarp;

	public bool portalEnterHit;
	public bool portalExitHit;
	public float portalTime;

	public bool railHit;
	public Transform railTransform;
	public Spline railHitSpline;
	public float railHitDisFromMountPoint;
	public float railHitTotalDistance;
	public float railHitRailMeshSizeDiv2;

	public bool touchedByAcid;
	public bool touchedByLava;

	public bool versusEndHit;
	public float versusEndHitRaceTime;

	// death and respawn
	public AvatarDeathType deathType;
	public int maxDismemberment;
	public float deadTime;
	public TrackChunk killedOnChunk;
	public Vector3 ragdollImpactForce;
	public Vector3 ragdollImpactAngularVelocity;
	public float deathCamVerticalInitialDistance;
	public bool useSafetySpring;
	public int usedSafetySpringsSinceLastDead;
	public bool resurrected;
	public int numberOfUsedResurrects;

	/// <summary>
	/// Clears the flags. A new game also clears the run counters; a respawn keeps them.
	/// </summary>
	public void Reset(bool newGame)
	{
		// The counters of the whole run are cleared only here; vehicleDistance and the
		// since-last-accident distances further down are cleared on every respawn too.
		if (newGame)
		{
			score = 0;
			collectedCoins = 0;
			collectedCoinsCombo = 0;
			collectedCoinsPortal = 0;
			collectedBucks = 0;
			collectedLifes = 0;
			collectedShields = 0;
			collectedMysteryBoxes = 0;
			nitroFuel = 0f;
			adrenaline = 0f;
			adrenalineTime = 0f;
			adrenalineTimePartial = 0f;
			airTimeTotal = 0f;
			airTimePartial = 0f;
			travelledDistance = 0f;
			travelledDistancePartial = 0f;
			sprintingDistance = 0f;
			sprintingDistancePartial = 0f;
			grindDistance = 0f;
			grindDistancePartial = 0f;
			warpDistance = 0f;
			warpDistancePartial = 0f;
			reaperCloseDistance = 0f;
			reaperCloseDistancePartial = 0f;
			usedSafetySpringsSinceLastDead = 0;
			numberOfUsedResurrects = 0;
			resurrected = false;
			versusEndHit = false;
			versusEndHitRaceTime = 0f;
		}

		// Cleared on every reset, so the ALIVE_TIME total reported by UpdateMissionTimes counts
		// from the last time the rider was put on the track.
		lifeTime = 0f;
		aliveTimePartial = 0f;
		travelledDistanceSinceLastAccident = 0f;
		travelledDistanceSinceLastAccidentPartial = 0f;
		vehicleDistance = 0f;
		vehicleDistancePartial = 0f;

		maxSpeedMultiplier = 1f;
		accelerationMultiplier = 1f;
		gravityMultiplier = 1f;
		airTime = 0f;
		// Set to the current time rather than zero, so the time since the rider was last on the
		// floor reads zero right after a reset.
		lastOnFloorTime = Time.time;
		lastOnFloorChunk = null;
		lastJumpStartButtonPressedTime = -1f;
		timeBelowMinSpeed = 0f;
		sprintingTimer = 0f;
		brakingTime = 0f;
		brakingDirection = 0f;

		sideImpactSpeed = 0f;
		sideImpactInvulnerabilityTime = 0f;
		hitRecoveryTime = 0f;
		hitWallStateTime = 0f;
		hitWallBounceDirection = 0f;
		lastItemHit = null;
		lastItemHitTime = 0f;
		smackedNpc = false;
		smackedNpcDirection = 0f;
		smackedNpcTime = 0f;

		vehicleHit = false;
		vehicleHitVehicle = null;
		acceleratorHit = false;
		acceleratorTime = 0f;
		warpHit = false;
		warpTime = 0f;
		exitWarp = false;
		portalEnterHit = false;
		portalExitHit = false;
		portalTime = 0f;
		railHit = false;
		touchedByAcid = false;
		touchedByLava = false;

		deadTime = 0f;
		killedOnChunk = null;
		ragdollImpactForce = Vector3.zero;
		ragdollImpactAngularVelocity = Vector3.zero;
		deathCamVerticalInitialDistance = 0f;
		useSafetySpring = false;
	}

	/// <summary>
	/// Runs the timers down once per fixed step.
	/// </summary>
	public void UpdateTimers(float dt)
	{
		lifeTime += dt;
		// Clamped at zero so a timer never goes negative: with 0.01 left and dt 0.02 it becomes 0,
		// not -0.01.
		sideImpactInvulnerabilityTime = Mathf.Max(0f, sideImpactInvulnerabilityTime - dt);
		damageInvulnerabilityTime = Mathf.Max(0f, damageInvulnerabilityTime - dt);
		hitRecoveryTime = Mathf.Max(0f, hitRecoveryTime - dt);
		if (smackedNpc)
		{
			smackedNpcTime -= dt;
			// With SMACK_TIME 0.5 and a fixed step of 0.02, the flag clears on the 25th step after
			// the smack.
			if (smackedNpcTime <= 0f)
			{
				smackedNpc = false;
			}
		}
	}

	public bool IsDamageInvulnerable()
	{
		return damageInvulnerabilityTime > 0f;
	}

	public void SetDamageInvulnerabilityTime(float time)
	{
		// Takes the larger value, so a short grant never cuts a longer one already running: with 2
		// s left, a call with 1 s keeps 2 s.
		damageInvulnerabilityTime = Mathf.Max(damageInvulnerabilityTime, time);
	}

	public void SmackedNpc(float direction)
	{
		smackedNpc = true;
		smackedNpcDirection = direction;
		// A second smack before the first expires restarts the full SMACK_TIME and takes the new
		// direction.
		smackedNpcTime = SMACK_TIME;
	}

	public void VehicleHit(VehicleType vehicleType)
	{
		// Records a hit with no vehicle instance, only its type.
		VehicleHit(vehicleType, null);
	}

	public void VehicleHit(VehicleType vehicleType, Vehicle vehicle)
	{
		vehicleHit = true;
		vehicleHitVehicleType = vehicleType;
		vehicleHitVehicle = vehicle;
	}

	public void VehicleHitHandled()
	{
		vehicleHit = false;
		// The vehicle type of the hit is kept; only the flag and the instance are cleared.
		vehicleHitVehicle = null;
	}

	public void AcceleratorHit(float duration, float velocityMultiplier, float accelerationMultiplier, float gravityMultiplier, bool useNewRotation, Quaternion newRotation)
	{
		acceleratorHit = true;
		acceleratorHitDuration = duration;
		acceleratorHitVelocityMultiplier = velocityMultiplier;
		acceleratorHitAccelerationMultiplier = accelerationMultiplier;
		acceleratorHitGravityMultiplier = gravityMultiplier;
		acceleratorHitUseNewRotation = useNewRotation;
		acceleratorHitNewRotation = newRotation;
	}

	public void AcceleratorHitHandled()
	{
		// The hit's parameters are kept, so the accelerator action can go on reading them after
		// handling.
		acceleratorHit = false;
	}

	public void WarpHit(float duration, float speed, bool consumeEarlyStart)
	{
		warpHit = true;
		warpHitDuration = duration;
		warpHitSpeed = speed;
		warpHitConsumeEarlyStart = consumeEarlyStart;
	}

	public void WarpHitHandled()
	{
		warpHit = false;
	}

	public void PortalEnterHit()
	{
		portalEnterHit = true;
	}

	public void PortalEnterHitHandled()
	{
		portalEnterHit = false;
	}

	public void PortalExitHit()
	{
		portalExitHit = true;
	}

	public void PortalExitHitHandled()
	{
		portalExitHit = false;
	}

	public void RailHit(Transform rail, Spline spline, float disFromMountPoint, float totalDistance, float meshSizeDiv2)
	{
		railHit = true;
		railTransform = rail;
		railHitSpline = spline;
		railHitDisFromMountPoint = disFromMountPoint;
		railHitTotalDistance = totalDistance;
		railHitRailMeshSizeDiv2 = meshSizeDiv2;
	}

	public void RailHitHandled()
	{
		railHit = false;
	}

	public void VersusEndHit()
	{
		// Only the first hit records the race time; later hits leave it alone until a new-game
		// Reset clears versusEndHit.
		if (!versusEndHit)
		{
			versusEndHit = true;
			versusEndHitRaceTime = GameLogic.RaceTime;
		}
	}

	/// <summary>
	/// Counts the time alive (since the rider was last put on the track) and in the air, and reports
	/// each second of them to the missions.
	/// </summary>
	public void UpdateMissionTimes(float dt)
	{
		aliveTimePartial += dt;
		// Strictly more than one second has to build up. At 1.02 it reports 1 whole second with
		// the whole seconds alive as the total, then keeps 0.02. After a long step that leaves it
		// at 2.5, it reports 2 and keeps 0.5.
		if (aliveTimePartial > 1f)
		{
			MissionEventFactory.DispatchMissionTimeEvent(MissionTimeEvent.ALIVE_TIME, (int)lifeTime, (int)aliveTimePartial);
			aliveTimePartial -= (int)aliveTimePartial;
		}
		// airTime grows in AvatarPhysics.MoveAvatarOnAir and is zeroed in AfterMove on touching
		// the floor, so air seconds are counted only while the rider is off the floor.
		if (airTime > 0f)
		{
			airTimeTotal += dt;
			airTimePartial += dt;
			if (airTimePartial > 1f)
			{
				MissionEventFactory.DispatchMissionTimeEvent(MissionTimeEvent.AIR_TIME, (int)airTimeTotal, (int)airTimePartial);
				airTimePartial -= (int)airTimePartial;
			}
		}
	}

	/// <summary>
	/// Reports a second of adrenaline to the missions.
	/// </summary>
	public void DispatchAdrenalineTimeEvent()
	{
		// The caller decides when a second of adrenaline has passed. Unlike the alive and air
		// times, the whole partial is dropped afterwards, fraction included.
		MissionEventFactory.DispatchMissionTimeEvent(MissionTimeEvent.ADRENALINE_TIME, (int)adrenalineTime, (int)adrenalineTimePartial);
		adrenalineTimePartial = 0f;
	}
}
