/*
 * Runs a spear-throwing rider attached to an NPC avatar as a small state machine updated each
 * frame. The rider idles until the living player comes within followPlayerDistance. It then turns
 * toward the player and throws after a short delay once the player is inside a randomized throwing
 * range and the NPC is far enough ahead. After a throw it waits the difficulty's reload time
 * before rearming the spear. When the NPC is found dead, the rider detaches, gets a temporary
 * collider and rigidbody and is launched; after deadTime, or once the NPC is alive again, it is
 * reset onto the NPC.
 */
using System;
using UnityEngine;

public class EskimoDoubleWithSpear : MonoBehaviour {
    /// <summary>
    /// Seconds spent in Throwing before the spear is released, so the shooting animation plays
    /// first.
    /// </summary>
    private const float SPEAR_THROW_ANIMATION_DELAY = 0.25f;
    /// <summary>
    /// Up to this many units are subtracted from throwingDistance in Start, so riders do not all
    /// throw from the same range.
    /// </summary>
    private const float THROWING_DISTANCE_NOISE = 10;
    /// <summary>
    /// Tolerance for IsNpcBehindPlayer: the rider throws only when the NPC is more than 3 units
    /// ahead of the player along the path.
    /// </summary>
    private const float DONT_SHOOT_WHEN_BEHIND_PLAYER_DISTANCE = 3;

    public Transform eskimoTransform;
    public Animator eskimoAnimator;
    public SpearController spearController;

    public NpcAvatar npc;

    private EskimoState state = EskimoState.Idle;

    public float followPlayerDistance = 70;
    public float throwingDistance = 40;
    public float spearSpeed = 45;
    public float deadTime = 4;

    private enum EskimoState { Idle, PlayerClose, Throwing, PostThrow, Dead };

    private PlayerAvatar player;
    private Transform trans;
    /// <summary>
    /// Set once in Start, for example throwingDistance 40 with Random.value 0.3 gives 40 - 3 = 37.
    /// </summary>
    private float throwingDistanceWithNoise;

    /// <summary>
    /// Seconds since the last real state change, and SwitchState zeroes it only when the state
    /// differs.
    /// </summary>
    private float stateTime = 0;

    /// <summary>
    /// Local pose under the NPC, captured in Start and restored by Reset after the ragdoll flight.
    /// </summary>
    private Vector3 originalPosition;
    private Quaternion originalRotation;

    private SphereCollider npcCollider;
    private Rigidbody npcRigidBody;

    public void Start() {
        player = CharHelper.GetAvatar();
        trans = transform;
        originalPosition = trans.localPosition;
        originalRotation = trans.localRotation;
        throwingDistanceWithNoise = throwingDistance - UnityEngine.Random.value * THROWING_DISTANCE_NOISE;
        // Falls back to the unnoised value when the range is smaller than the noise, for example 6
        // - 0.8 * 10 = -2 becomes 6.
        if (throwingDistanceWithNoise < 0) throwingDistanceWithNoise = throwingDistance;
        spearController.Init();
    }

    private void SwitchState(EskimoState newState) {
        if (newState != state) {
            state = newState;
            stateTime = 0;
        }
    }

    public void Update() {
        if (PauseManager.Pause) {
            return;
        }
        if (!player) {
            return;
        }
        stateTime += Time.deltaTime;
        // Squared distance, so the range checks below compare against squared thresholds and skip
        // a square root.
        float distanceToPlayer = (player.trans.position - trans.position).sqrMagnitude;
        bool playerAlive = player.Alive;
        switch (state) {
            case EskimoState.Idle:
                // With followPlayerDistance 70, the player must be within 70 units, which is 4900
                // squared.
                if (playerAlive && distanceToPlayer < followPlayerDistance * followPlayerDistance) {
                    SwitchState(EskimoState.PlayerClose);
                }
                CheckNpcDead();
                break;
            case EskimoState.PlayerClose:
                if (playerAlive) {
                    RotateEskimoToPlayer();
                    if (distanceToPlayer < throwingDistanceWithNoise * throwingDistanceWithNoise && !npc.IsNpcBehindPlayer(DONT_SHOOT_WHEN_BEHIND_PLAYER_DISTANCE)) {
                        SwitchState(EskimoState.Throwing);
                        MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_ESKIMO_SPEAR_TOSS, trans.position);
                        MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayNPCShootEffect(transform, Vector3.up * 0.75f);
                    }
                } else {
                    // A dead player sends the rider back to Idle, where it waits for a living
                    // player in range.
                    SwitchState(EskimoState.Idle);
                }
                CheckNpcDead();
                break;
            case EskimoState.Throwing:
                RotateEskimoToPlayer();
                if (stateTime > SPEAR_THROW_ANIMATION_DELAY) {
                    spearController.ThrowSpear(player);
                    SwitchState(EskimoState.PostThrow);
                }
                CheckNpcDead();
                break;
            case EskimoState.PostThrow:
                RotateEskimoToPlayer();
                // Rearms only while the player is alive, and otherwise stays in PostThrow and
                // keeps checking for NPC death.
                if (stateTime > MonoBehaviorSingleton<DifficultyParameters>.Instance.GetDifficultyByDistance().trapShootReloadTime && playerAlive) {
                    spearController.Reset();
                    spearController.Init();
                    SwitchState(EskimoState.Idle);
                } else {
                    CheckNpcDead();
                }
                break;
            case EskimoState.Dead:
                // Leaves Dead after deadTime seconds, or earlier if the NPC has been revived.
                if (stateTime > deadTime || npc.Alive) {
                    MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayNPCDestroyed(trans.position);
                    if (npc) {
                        Reset();
                    } else {
                        Destroy(gameObject);
                    }
                }
                break;
        }
        UpdateAnimator();
    }

    /// <summary>
    /// Undoes the ragdoll, puts the rider back under the NPC's transform with the pose from Start,
    /// and returns to Idle.
    /// </summary>
    public void Reset() {
        DisableRagdoll();
        trans.parent = npc.trans;
        trans.localPosition = originalPosition;
        trans.localRotation = originalRotation;
        spearController.Reset();
        SwitchState(EskimoState.Idle);
    }

    private void UpdateAnimator() {
        eskimoAnimator.SetBool("dead", state == EskimoState.Dead);
        // The aiming pose is held in every state except Throwing and Dead.
        eskimoAnimator.SetBool("aiming", state == EskimoState.PlayerClose || state == EskimoState.Idle || state == EskimoState.PostThrow);
        eskimoAnimator.SetBool("shooting", state == EskimoState.Throwing);
    }

    private void RotateEskimoToPlayer() {
        Vector3 direction = player.trans.position - trans.position;
        // Zeroing y keeps the turn horizontal, so the rider does not tilt toward a player above or
        // below it.
        direction.y = 0;
        direction.Normalize();

        Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);

        // The step passed to MathUtils.RotateTowards is 180 times the frame time, so the turn
        // toward the player is gradual.
        eskimoTransform.rotation = MathUtils.RotateTowards(eskimoTransform.rotation, rotation, Time.deltaTime * 180);
    }

    /// <summary>
    /// Editor gizmos show a red line to the predicted intercept of a spear at spearSpeed against
    /// the player's velocity along the path, solved in the XZ plane. They also show wire spheres
    /// for the unnoised throwing range in red and the follow range in blue.
    /// </summary>
    public void OnDrawGizmosSelected() {
        if (player) {
            Vector3 targetPosition = player.trans.position;
            Vector3 targetVelocity = player.physics.lastChunkBelowHitInfo.waypoint.forward * player.physics.GetSpeed();

            Vector3 spearPosition = transform.position;
            Vector2 landingPosition;
            if (MathUtils.CalculateIntersection(new Vector2(spearPosition.x, spearPosition.z), new Vector2(targetPosition.x, targetPosition.z), new Vector2(targetVelocity.x, targetVelocity.z), spearSpeed, out landingPosition)) {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(transform.position, 1);
                Vector3 landingPosition3D = new Vector3(landingPosition.x, transform.position.y, landingPosition.y);
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(landingPosition3D, 1);
                Gizmos.DrawLine(transform.position, landingPosition3D);
            }
        }
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, throwingDistance);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, followPlayerDistance);
    }

    private void CheckNpcDead() {
        // The state check makes the launch happen once per death.
        if(!npc.Alive && state != EskimoState.Dead) {
            eskimoTransform.parent = null;
            EnableRagdoll();
            // Launched with 1.5 times the NPC's velocity plus 10 units upward.
            npcRigidBody.velocity = npc.physics.velocity * 1.5f + Vector3.up * 10;
            npcRigidBody.angularVelocity = npc.physics.velocity;
            // Stops the flying rider from colliding with the player, but only while the player
            // collider is enabled and active.
            if(player.collider.enabled && player.gameObject.activeInHierarchy) {
                Physics.IgnoreCollision(player.collider, npcCollider);
            }
            SwitchState(EskimoState.Dead);
        }
    }

    /// <summary>
    /// The components are destroyed and their references cleared, so EnableRagdoll adds fresh ones
    /// on the next death.
    /// </summary>
    private void DisableRagdoll() {
        if (npcCollider) {
            Destroy(npcCollider);
            npcCollider = null;
        }
        if (npcRigidBody) {
            Destroy(npcRigidBody);
            npcRigidBody = null;
        }
    }

    private void EnableRagdoll() {
        if (!npcCollider) {
            npcCollider = gameObject.AddComponent<SphereCollider>();
            npcCollider.center = new Vector3(0, 0.2f, 0);
            npcCollider.radius = 1;
        }
        if (!npcRigidBody) {
            npcRigidBody = gameObject.AddComponent<Rigidbody>();
        }
    }
}
