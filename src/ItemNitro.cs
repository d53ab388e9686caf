/*
 * Pickup that adds its fuel to a player's nitro, clamped to 0–100; for example 90 + 25 gives 100.
 */
using UnityEngine;

public class ItemNitro : ItemPickup
{
    public float fuel = 25.0f;

    protected override void OnPickedUp(Avatar avatar)
    {
        if (avatar.IsPlayer)
        {
            avatar.flags.nitroFuel += fuel;
            avatar.flags.nitroFuel = Mathf.Clamp(avatar.flags.nitroFuel, 0.0f, 100.0f);
        }
    }
}
