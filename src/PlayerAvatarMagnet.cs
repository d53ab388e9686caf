/*
 * Picks up every item on physics layer 14 within a radius around the player each time UpdateMagnet
 * runs while the player is alive. The radius comes from a shop upgrade, scaled by the active
 * vehicle. A pickup effect plays at most once per 0.1 seconds, using the effect reference that
 * Initialize sets.
 */
using UnityEngine;

public class PlayerAvatarMagnet : MonoBehaviour
{
    private const float DELAY_BETWEEN_PICKUP_FX = 0.1f;

    [HideInInspector]
    public PlayerAvatar player;
    [HideInInspector]
    public AvatarPhysics physics;
    [HideInInspector]
    public AvatarAttributes attributes;
    [HideInInspector]
    public AvatarFlags flags;

    private float lastPickupFxTime;
    private MagnetParticleEffect magnetFx;

    /// <summary>
    /// The shop item is fetched on first read; the radius falls back to 1.5 if no item is found,
    /// then is scaled by the vehicle, e.g. 2.0 × 1.5 = 3.0.
    /// </summary>
    public float MagentRadius
    {
        get
        {
            if (shopItem == null)
            {
                shopItem = Shop.Instance.GetItem(106);
            }

            float mr;

            if (shopItem != null)
                mr = shopItem.GetUpgradeValue();
            else
                mr = 1.5f;

            if (player.ActiveVehicle != null)
                mr *= player.ActiveVehicle.magnetRadiusMultiplier;

            return mr;
        }
    }

    private ItemInfo shopItem;


    public void Initialize()
    {
        magnetFx = player.fxContainer.magnetFX;
    }
	
    public void UpdateMagnet()
    {
        if (!player.Alive)
            return;
		
        // CheckSphere is a cheap yes/no test that runs before OverlapSphere allocates the collider
        // array.
        if (Physics.CheckSphere(player.trans.position, MagentRadius, (1 << 14)))
        {
            Collider[] nearbyObjects = Physics.OverlapSphere(player.trans.position, MagentRadius, (1 << 14));
            for (int i = 0; i < nearbyObjects.Length; i++)
            {
                Item item = nearbyObjects[i].GetComponent<Item>();

                // The Item component may sit on the collider itself or on its direct parent.
                if (!item && nearbyObjects[i].transform.parent)
                    item = nearbyObjects[i].transform.parent.GetComponent<Item>();

                if (item)
                    ItemPickedUp(item, nearbyObjects[i]);
            }
        }
    }

    public void ItemPickedUp(Item item, Collider collider)
    {
        item.HitByAvatar(player, collider);
        
		// Pickups within 0.1 s of the last effect still count but play no effect; the effect also
		// needs at least one upgrade bought.
		if (Time.time > lastPickupFxTime + DELAY_BETWEEN_PICKUP_FX)
        {
            lastPickupFxTime = Time.time;

            if (magnetFx && shopItem != null && shopItem.Upgrades > 0)
            {
                magnetFx.PlayEffect(MagentRadius);
                magnetFx.gameObject.SetActive(true);
                lastPickupFxTime = Time.time;
            }
        }
    }

    public void Reset()
    {
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, MagentRadius);
    }
}
