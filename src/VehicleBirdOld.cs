/*
 * Moves a bird that either trails the player on its own or carries the avatar. With no avatar
 * attached, FixedUpdate runs a two-state machine. FollowingPlayer places the bird on a swinging
 * target above the player's waypoint, and it switches to FlyingAway when a chase condition fails,
 * its follow timer runs out or a ceiling lies ahead. FlyingAway turns physics back on, climbs away
 * and destroys the object after a countdown. While attached, FixedUpdate only rolls the bird with
 * the avatar's sideways speed, and UpdateFlying shapes the avatar's vertical velocity from flaps
 * and hovering; Flap and FlapSlow set short timers that Update turns into Animator flags.
 */
using UnityEngine;
using System;

public class VehicleBirdOld : Vehicle
{
    /// <summary>
    /// Only OnVehicleAwake sets FollowingPlayer, so once FlyingAway is entered the bird never
    /// returns and CanBeEquipped stays false for the rest of its life.
    /// </summary>
    private enum BirdState
    {
        FollowingPlayer,
        FlyingAway,
    }

    // Fly away state
    public float flyAwayVelocity = 120.0f;
    public float flyAwayDestroyTime = 3.0f;
    public float flyAwayRotationSpeed = 90.0f; // In degrees per second

    // Fly close to player state
    public float flyCloseToPlayerFloorDistance = 6.0f;
    public float flyCloseToPlayerFloorForwardDistance = 4.0f;
    public float flyCloseToPlayerFloorTangentDistance = 7.0f;
    public float flyCloseToPlayerFloorOscilationFrequency = 0.2f;
    public float flyCloseToPlayerMaxSpeed = 90.0f;
    public float flyCloseToPlayerMinTime = 10.0f; // In seconds
    public float flyCloseToPlayerMaxTime = 20.0f; // In seconds
    public float flyCloseToPlayerFlapMinTime = 3.0f; // In seconds
    public float flyCloseToPlayerFlapMaxTime = 5.0f; // In seconds

    public float flyAcceleration = 240.0f;
    public float flapAcceleration = 240.0f;
    public float flapDuration = 0.3f;
    public float flapCooldown = 0.1f;
    public float flapHoveringTime = 2.0f;
    public float maxDescentSpeed = -15.0f;
    public float floorHoveringDistance = 2.0f;

    public float flyRollMaxAngle = 25.0f;
    public float flyRollRotationSpeed = 360.0f;

    public float raycastFromHeight = 50.0f;
    public float raycastBirdWidth = 2.0f;

    public Animator birdAnimator;

    /// <summary>
    /// Shared by two paths: in carried flight it is the flap duration plus cooldown, and while
    /// following the player it is the time until the next slow flap.
    /// </summary>
    private float flapTimer;
    private BirdState state;
    private Transform trans;
    /// <summary>
    /// Written by all three movement paths, so fly-away speeds up from whatever value the last path
    /// left here.
    /// </summary>
    private float speedLen;

    // Fly away state
    private Vector3 flyAwayForward;
    private Quaternion flyAwayRotation;
    private float destroyTime;

    // Fly close to player state
    private float oscilationTime;
    private TrackChunk lastBirdChunk;
    /// <summary>
    /// Animator timers that Flap and FlapSlow set to 0.2 s and UpdateAnimator counts down each
    /// frame.
    /// </summary>
    private float flapTime;
    private float flapSlowTime;
    /// <summary>
    /// While positive and no lift is applied, UpdateFlying cancels any downward velocity, so the
    /// bird holds its height for a while after each flap.
    /// </summary>
    private float hoveringTime;
    /// <summary>
    /// Counts down while following; once it goes negative the follow condition fails and the bird
    /// flies away.
    /// </summary>
    private float flyCloseTime;

    protected override void OnVehicleAwake()
    {
        trans = transform;

        // Disable physics, we will control the bird manually
        rigidbody.isKinematic = true;
        // Kinematic and trigger, so positions written directly each step are not fought by the
        // physics solver and the bird does not push anything.
        collider.isTrigger = true;

        state = BirdState.FollowingPlayer;
        // Drawn once per lifetime, so with the defaults the bird follows for a random 10 to 20 s
        // in total.
        flyCloseTime = UnityEngine.Random.Range(flyCloseToPlayerMinTime, flyCloseToPlayerMaxTime);
    }

    public override bool CanBeEquipped
    {
        get
        {
            return state == BirdState.FollowingPlayer;
        }
    }

    protected override void OnAddedToAvatar()
    {
        // A zero timer lets the first input flap at once, and clearing hoveringTime keeps an
        // earlier flap from holding the avatar up.
        flapTimer = 0.0f;
        hoveringTime = 0.0f;
    }
    
    protected override void OnRemovedFromAvatar()
    {
        FlyAwayFromTrack();
    }

    private void FlyAwayFromTrack()
    {
        // Several paths call this every step, so the guard makes every call after the first do
        // nothing.
        if (state != BirdState.FlyingAway)
        {
            state = BirdState.FlyingAway;
            Flap();

            // Revert to the normal rigidbody
            rigidbody.isKinematic = false;
            collider.isTrigger = false;

            destroyTime = flyAwayDestroyTime;
            // Looks straight down from the bird for the track piece it is over, to take the track
            // direction from its waypoint.
            TrackChunkHitInfo hitInfo = TrackManager.Instance.CurrentPath.GetChunkBelowInfo(trans.position, Vector3.down, trans.forward, 1.0f);

            if (hitInfo.chunk != null)
            {
                // Builds a 45 degree climb along the flattened track direction, then yaws it 45
                // degrees about up; for a forward of (0,0,1) this gives (0,0.707,0.707) and then
                // about (0.5,0.707,0.5).
                flyAwayForward = hitInfo.waypoint.forward;
                flyAwayForward.y = 0.0f;
                flyAwayForward.Normalize();
                flyAwayForward.y = 1.0f;
                flyAwayForward.Normalize();
                flyAwayForward = Quaternion.AngleAxis(45.0f, Vector3.up) * flyAwayForward;
                flyAwayRotation = Quaternion.LookRotation(flyAwayForward, Vector3.up);
            }
            else
            {
                // With no track below, the bird keeps its current heading.
                flyAwayForward = trans.forward;
                flyAwayRotation = trans.rotation;
            }
        }
    }

    public void FixedUpdate()
    {
        if (avatar != null)
        {
            // Attached: only the visual roll is updated here, and the avatar's motion is handled
            // through UpdateFlying.
            if (avatar.physics.lastChunkBelowHitInfo.chunk != null)
            {
                float vel = Vector3.Dot(avatar.physics.velocity, avatar.physics.lastChunkBelowHitInfo.waypoint.tangent);
                // The roll grows with sideways speed along the waypoint tangent and reaches full
                // tilt at half the avatar's max speed; with max 60 and 15 sideways, -15/30*25
                // gives -12.5 degrees, and anything at 30 or more clamps to 25.
                float angle = Mathf.Clamp(-vel / (avatar.physics.GetMaxSpeed() * 0.5f) * flyRollMaxAngle, -flyRollMaxAngle, flyRollMaxAngle);
                Quaternion targetRot = Quaternion.AngleAxis(angle, Vector3.forward);
                // Turns toward the target roll at up to 360 degrees per second rather than
                // snapping.
                trans.localRotation = MathUtils.RotateTowards(trans.localRotation, targetRot, flyRollRotationSpeed * Time.deltaTime);
            }
        }
        else
        {
            switch (state)
            {
                case BirdState.FlyingAway:
                    UpdateFlyAway();
                    break;

                case BirdState.FollowingPlayer:
                    UpdateFlyCloseToPlayer();
                    break;
            }
        }        
    }

    public override void Update()
    {
        base.Update();
        // Runs every frame in every state, so flap flags expire even while attached.
        UpdateAnimator();
    }

    private void UpdateFlyAway()
    {
        // Flapping every step keeps the flap animation on and its timers refreshed while leaving.
        Flap();

        // Speed ramps toward 120 at 240 per second, so from rest it reaches full speed in 0.5 s,
        // while the heading turns toward flyAwayRotation at 90 degrees per second; position is
        // still set directly.
        speedLen = Mathf.MoveTowards(speedLen, flyAwayVelocity, Time.deltaTime * flyAcceleration);
        trans.rotation = MathUtils.RotateTowards(trans.rotation, flyAwayRotation, flyAwayRotationSpeed * Time.deltaTime);
        trans.position += trans.forward * Time.deltaTime * speedLen;

        // With the default 3 s the object is destroyed about three seconds after it starts
        // leaving.
        destroyTime -= Time.deltaTime;
        if (destroyTime < 0.0f)
        {
            Destroy(gameObject);
        }
    }

    private void UpdateFlyCloseToPlayer()
    {
        // Both timers advance before the player check, so they keep running even on steps where
        // nothing moves.
        oscilationTime += Time.deltaTime;
        flyCloseTime -= Time.deltaTime;

        // The player avatar from CharHelper, which hides the base field that is null in this mode.
        PlayerAvatar avatar = CharHelper.GetAvatar();

        if (!avatar)
        {
            return;
        }

        TrackChunk chunk = avatar.physics.lastChunkBelowHitInfo.chunk;

        // Keeps following only while the player stands on track, the player has moved to the same
        // chunk or the next one since the last step (a jump of two chunks ends the chase), no
        // accelerator or warp is running, the player is neither hitting a wall nor dead, and
        // follow time remains.
        if (chunk != null
            && (lastBirdChunk == null || lastBirdChunk == chunk || TrackManager.Instance.CurrentPath.GetNextChunk(lastBirdChunk) == chunk)
            && avatar.flags.acceleratorTime <= 0.0f
            && avatar.flags.warpTime <= 0.0f
            && avatar.avatarStateMachine.GetCurrentState() != ActionCode.HIT_WALL
            && avatar.avatarStateMachine.GetCurrentState() != ActionCode.DEAD
            && flyCloseTime >= 0.0f)
        {
            lastBirdChunk = avatar.physics.lastChunkBelowHitInfo.chunk;
            TrackWaypoint toPlayerWaypoint = avatar.physics.lastChunkBelowHitInfo.waypoint;
            float height = flyCloseToPlayerFloorDistance;
            // Target is 6 units along the waypoint normal, swinging ±7 along the tangent at 0.2 Hz
            // (5 s period) and 1+4·sin along forward at three times that rate, so between -3 and 5
            // units ahead; at oscilationTime 0 it sits 7 to the side and 1 ahead.
            Vector3 targetPosition = toPlayerWaypoint.position + toPlayerWaypoint.normal * height + toPlayerWaypoint.tangent * flyCloseToPlayerFloorTangentDistance * Mathf.Cos(oscilationTime * Mathf.PI * 2.0f * flyCloseToPlayerFloorOscilationFrequency) + toPlayerWaypoint.forward * (1.0f + flyCloseToPlayerFloorForwardDistance * Mathf.Sin(3.0f * oscilationTime * Mathf.PI * 2.0f * flyCloseToPlayerFloorOscilationFrequency));

            RaycastHit raycastHit;

            // Sphere of radius 2 cast down the normal from 50 units above the target over 56 units
            // against layer mask 8192; on a hit only the world y is replaced with the hit height
            // plus 6.
            if (Physics.SphereCast(targetPosition + toPlayerWaypoint.normal * raycastFromHeight, raycastBirdWidth, -toPlayerWaypoint.normal, out raycastHit, height + raycastFromHeight, 8192))
            {
                // Check if the bird needs to hover over an enemy or another type of obstacle
                targetPosition.y = raycastHit.point.y + height;
            }

            Vector3 diffVec = (targetPosition - trans.position);

            // Records the speed needed to reach the target in one step, not the capped speed
            // actually moved.
            speedLen = diffVec.magnitude / Time.deltaTime;

            trans.rotation = Quaternion.LookRotation(diffVec.normalized);
            // Within 50 units the bird moves at most 90 units per second; farther away, for
            // example 60 units, it jumps straight to the target.
            if (diffVec.magnitude < 50.0f)
            {
                trans.position = Vector3.MoveTowards(trans.position, targetPosition, flyCloseToPlayerMaxSpeed * Time.deltaTime);
            }
            else
            {
                trans.position = targetPosition;
            }
            // Checked after moving; leaving only changes state, so the flap timer below still runs
            // this step.
            if (ChunkWithCeilingAhead())
            {
                FlyAwayFromTrack();
            }

            flapTimer -= Time.deltaTime;

            if (flapTimer <= 0.0f)
            {
                FlapSlow();
                // Next slow flap comes after a random 3 to 5 s.
                flapTimer = UnityEngine.Random.Range(flyCloseToPlayerFlapMinTime, flyCloseToPlayerFlapMaxTime);
            }
        }
        else
        {
            FlyAwayFromTrack();
        }
    }

    /// <summary>
    /// Carried flight: spends fuel, except in a Mob mission whose required vehicle is the bird.
    /// </summary>
    public void UpdateFlying(float dt)
    {
        if (GameModeManager.GetMode() != GameMode.Mob ||
            MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle != FredMobVehicleType.BIRD)
        {
            ConsumeFuel(dt);
        }

        flapTimer -= dt;
        hoveringTime -= dt;
        
        float accel = 0;

        // Within 2 units of the track the bird is forced to flap and lift; a floorHoveringDistance
        // of 0 turns this off.
        if (floorHoveringDistance > 0 && avatar.physics.lastChunkBelowHitInfo.hitDistance < floorHoveringDistance)
        {
            Flap();
            accel = flyAcceleration;
        }

        if (avatar.avatarInput.UseVehicle || avatar.avatarInput.Jump)
        {
            if (flapTimer <= 0.0f)
            {
                Flap();
                // Sets the timer to 0.3+0.1 = 0.4 s; lift below applies while it is above 0.1, so
                // one tap gives 0.3 s at 240, about +72 upward speed, then 0.1 s before the next
                // tap counts.
                flapTimer = flapDuration + flapCooldown;
            }

        }

        if (flapTimer > flapCooldown)
        {
            accel = flapAcceleration;
        }

        if (accel != 0)
        {
            avatar.physics.velocity.y += accel * dt;
        }
        else if (hoveringTime > 0 && avatar.physics.velocity.y < 0)
        {
            avatar.physics.velocity.y = 0;
        }

        if (avatar.physics.velocity.y < maxDescentSpeed)
        {
            // Limits falling to 15 units per second whatever path set the velocity.
            avatar.physics.velocity.y = maxDescentSpeed;
        }

        speedLen = avatar.physics.velocity.magnitude;
    }

    /// <summary>
    /// Uses the player avatar and looks 200 units ahead of the waypoint under it; false when there
    /// is no player or no chunk below.
    /// </summary>
    private bool ChunkWithCeilingAhead()
    {
        PlayerAvatar avatar = CharHelper.GetAvatar();
        if (avatar && avatar.physics.lastChunkBelowHitInfo.chunk != null)
        {
            TrackChunkHitInfo chunkHitInfo = TrackManager.Instance.CurrentPath.GetChunkAheadInfo(avatar.physics.lastChunkBelowHitInfo.chunk, avatar.physics.lastChunkBelowHitInfo.waypoint.trackDistanceAbsolute, 200.0f);
            
            // Fly away when there is a near chunk with a ceiling
            if (chunkHitInfo.chunk != null && chunkHitInfo.chunk.sidewallMeshGenerator.hasCeiling)
            {
                return true;
            }
        }
        
        return false;
    }

    public bool ShouldUnequipBird()
    {
        return ChunkWithCeilingAhead();
    }
    
    public override void Unequip()
    {
        // Detaches so the bird moves in world space; RemovedFromAvatar is called only while an
        // avatar is still set.
        if (gameObject)
        {
            if (avatar != null)
            {
                RemovedFromAvatar();
            } 

            trans.parent = null;
        }
    }

    public void OnDrawGizmosSelected()
    {
        PlayerAvatar avatar = CharHelper.GetAvatar();

        if (!avatar)
        {
            return;
        }

        TrackWaypoint toPlayerWaypoint = avatar.physics.lastChunkBelowHitInfo.waypoint;
        // Shows the follow target without the swing: 6 up along the normal and 4 ahead, drawn as a
        // red sphere of radius 2.
        Vector3 targetPosition = toPlayerWaypoint.position + toPlayerWaypoint.normal * flyCloseToPlayerFloorDistance + toPlayerWaypoint.forward * flyCloseToPlayerFloorForwardDistance;

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(targetPosition, 2.0f);
    }

    private void FlapSlow()
    {
        flapSlowTime = 0.2f;
        birdAnimator.SetBool("flapSlow", true);
    }

    private void Flap()
    {
        flapTime = 0.2f;
        birdAnimator.SetBool("flap", true);
        // Also refreshes hoveringTime, which is what lets UpdateFlying hold the avatar up after a
        // flap.
        hoveringTime = flapHoveringTime;
    }

    private void UpdateAnimator()
    {
        flapTime -= Time.deltaTime;
        flapSlowTime -= Time.deltaTime;

        // Flags stay true only while their timer is non-negative, so each flap shows for about 0.2
        // s.
        birdAnimator.SetBool("flap", flapTime >= 0.0f);
        birdAnimator.SetBool("flapSlow", flapSlowTime >= 0.0f);
    }
 
    protected override int GetShopItemId()
    {
        return -1;
    }
}
