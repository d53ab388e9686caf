/*
 * An NPC that carries a random pickup item at carrierPoint and releases it when the player kills
 * it. Each reset picks an item ID at random from validItemsToCarry, creates that item with
 * collection disabled and attaches it at a normalized scale. On a death by player hit or smash,
 * the item is thrown ahead along the player's path when the difficulty enables carrierThrowItems,
 * and otherwise is released with zero velocity.
 */
using System;
using UnityEngine;

public class NpcAvatarCarrier : NpcAvatar {
    public Transform carrierPoint;
    public String[] validItemsToCarry;

    private ItemPickup carryingItem;

    public override void Initialize() {
        base.Initialize();
    }

    override protected void OnReset(bool newGame) {
        // The item is attached before base.OnReset runs the shared NPC reset.
        AddCarryingItem();
        base.OnReset(newGame);
    }

    protected void AddCarryingItem() {
        if(carryingItem) {
            carryingItem.DecreaseReference();
            carryingItem = null;
        }

        // The array must hold at least one ID, because the integer Random.Range excludes its upper
        // bound and index 0 of an empty array is out of range.
        string carryingItemId = validItemsToCarry[UnityEngine.Random.Range(0, validItemsToCarry.Length)];
        carryingItem = (ItemPickup)MonoBehaviorSingleton<ItemFactory>.Instance.CreateItem(carryingItemId, Vector3.zero, Quaternion.identity, Vector3.one, false);
        if(carryingItem)
        {
            carryingItem.IncreaseReference();
            carryingItem.trans.parent = carrierPoint;
            carryingItem.trans.localPosition = Vector3.zero;
            carryingItem.trans.localRotation = Quaternion.identity;
            if (carryingItem.physicsColliderRadius > 0) {
                // Scales the item so its collider radius spans 0.75 units, for example a radius of
                // 3 gives a scale of 0.25.
                carryingItem.trans.localScale = Vector3.one * 0.75f / carryingItem.physicsColliderRadius;
            }
            // The item cannot be collected while the NPC carries it.
            carryingItem.DisableCollection();
        }
    }

    override protected void OnKilled() {
        // Availability is checked first because ThrowItem reads the player avatar's physics.
        if(CharHelper.Available) {
            if (flags.deathType == AvatarDeathType.KilledByPlayerHit ||
                flags.deathType == AvatarDeathType.KilledByPlayerSmash) {
                ThrowItem();
            }
        }
        base.OnKilled();
    }

    protected void ThrowItem() {
        if(carryingItem) {
            carryingItem.trans.localScale = Vector3.one;
            carryingItem.trans.parent = null;
            Vector3 velocity;
            float angularSpeed;

            if (MonoBehaviorSingleton<DifficultyParameters>.Instance.GetParametersByDifficulty().carrierThrowItems) {
                Vector3 direction = CharHelper.GetAvatar().physics.lastChunkBelowHitInfo.waypoint.forward;
                // For example, a player max speed of 20 gives a forward speed of 25, plus 4
                // upward.
                velocity = direction * CharHelper.GetAvatar().physics.GetMaxSpeed() * 1.25f;
                velocity.y += 4;
                angularSpeed = 0;
            } else {
                velocity = Vector3.zero;
                angularSpeed = 0;
            }

            carryingItem.Throw(velocity, velocity, angularSpeed, 20f);
            carryingItem = null;
        }
    }
}
