/*
 * An NPC that carries a bomb item at carrierPoint and throws it at the player while it is ahead of
 * them. The lastBombTime countdown gates both steps. Below half of timeBetweenBombs, a bomb is
 * attached if none is held, and below zero a throw is tried while the NPC leads by less than
 * throwBombPlayerDistance. A throw aims at the predicted point of interception, scattered by the
 * difficulty's precision, and restarts the countdown only when it succeeds.
 */
using System;
using UnityEngine;

public class NpcAvatarBombs : NpcAvatar {
    public Transform carrierPoint;
    public float throwBombPlayerDistance = 100f;
    public float timeBetweenBombs = 5;
    public float bombLifeTime = 10;
    public float bombSpeed = 20;
    public string itemBombId;

    private ItemBomb carryingBomb;
    /// <summary>
    /// Counts down in seconds from 0, so the first live update both adds a bomb and may throw it at
    /// once.
    /// </summary>
    private float lastBombTime = 0;
    
    public override void Initialize() {
        base.Initialize();
    }

    protected override void OnUpdate() {
        // The shared NPC update runs before this class's own pause check.
        base.OnUpdate();
        if (PauseManager.Pause) {
            return;
        }
        PlayerAvatar player = CharHelper.GetAvatar();
        if(Alive && player && player.Alive) {
            lastBombTime -= Time.deltaTime;
            float distanceBehindPlayer = physics.lastChunkBelowHitInfo.pathDistanceAbsolute - player.physics.lastChunkBelowHitInfo.pathDistanceAbsolute;
            // With timeBetweenBombs 5, a new bomb is attached 2.5 seconds after a throw.
            if(lastBombTime < (timeBetweenBombs / 2) && !carryingBomb) AddBomb();

            if(distanceBehindPlayer >= 0 && distanceBehindPlayer < throwBombPlayerDistance) {
                if(lastBombTime < 0 && ThrowBomb(player)) {
                   lastBombTime = timeBetweenBombs;
                }
            }
        }
    }

    protected void AddBomb() {
        if (carryingBomb) {
            // The previous bomb releases its reference before it is replaced.
            carryingBomb.DecreaseReference();
            carryingBomb = null;
        }

        carryingBomb = (ItemBomb)MonoBehaviorSingleton<ItemFactory>.Instance.CreateItem(itemBombId, Vector3.zero, Quaternion.identity, Vector3.one, false);
        // A null result leaves the NPC without a bomb, and OnUpdate calls AddBomb again on the
        // next update.
        if (carryingBomb) {
            carryingBomb.IncreaseReference();
            carryingBomb.trans.parent = carrierPoint;
            carryingBomb.trans.localPosition = Vector3.zero;
            carryingBomb.trans.localRotation = Quaternion.identity;
            if (carryingBomb.physicsColliderRadius > 0) {
                // Scales the bomb so its collider radius spans 0.75 units, for example a radius of
                // 1.5 gives a scale of 0.5; ThrowBomb restores a scale of 1.
                carryingBomb.trans.localScale = Vector3.one * 0.75f / carryingBomb.physicsColliderRadius;
            }
        } 
    }

    private bool ThrowBomb(PlayerAvatar player) {
        if(carryingBomb) {
            Vector3 throwTarget;
            // With no interception solution nothing is thrown and false is returned, so the
            // countdown stays below zero and the throw is retried.
            if (MathUtils.CalculateIntersection(trans.position, player.trans.position, player.physics.velocity, bombSpeed, out throwTarget)) {
                carryingBomb.trans.localScale = Vector3.one;
                carryingBomb.trans.parent = null;

                DifficultyByDistance difficultyByDistance = MonoBehaviorSingleton<DifficultyParameters>.Instance.GetDifficultyByDistance();
                float precision = 1;
                if (difficultyByDistance != null) {
                    // trapShootPrecision is a percentage, so 80 gives 0.8: about one throw in five
                    // is offset by up to 6 * 0.2 = 1.2 units horizontally.
                    precision = difficultyByDistance.trapShootPrecision / 100;
                }
                
                if (UnityEngine.Random.value > precision) {
                    Vector3 randomOffset = UnityEngine.Random.insideUnitSphere * 6 * (1 - precision);
                    randomOffset.y = 0;
                    throwTarget += randomOffset;
                }

                carryingBomb.trans.LookAt(throwTarget);
                Vector3 velocity = carryingBomb.trans.forward * bombSpeed;
                // Adds a small upward lift of 2 to the aimed velocity.
                velocity.y += 2;
                carryingBomb.Throw(velocity, velocity * 10000, bombLifeTime);
                // Keeps the NPC's own collider from hitting the bomb it just released.
                if(collider && carryingBomb.collider && gameObject.activeInHierarchy && carryingBomb.gameObject.activeInHierarchy) {
                    Physics.IgnoreCollision(collider, carryingBomb.collider);
                }
                carryingBomb = null;
                MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayNPCShootEffect(trans, Vector3.up * 0.75f);

                return true;
            }
        }
        return false;
    }
}
