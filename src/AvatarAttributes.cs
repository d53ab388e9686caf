/*
 * Holds an avatar's tuning numbers. Some are compile-time constants shared by every instance; the
 * rest are public fields whose inspector values Unity serializes per object. Only Luck has logic.
 * It looks up shop item 108 once through the Shop singleton and keeps it in shopItem. It then
 * returns the value matching the item's upgrade count, falling back to 0.01 when there is no item
 * or the count is outside 0 to 4.
 */
using UnityEngine;

public class AvatarAttributes : MonoBehaviour {

    /// <summary>
    /// Constants are compiled into the code that reads them and never appear in the inspector, so
    /// changing one means rebuilding rather than editing a prefab.
    /// </summary>
    public const float AVATAR_CENTER_FLOOR_DISTANCE 				= 1.0f;
    public const float AVATAR_CHAR_CONTROLLER_RAYCAST_ORIGIN_OFFSET_Y = -0.5f;
    public const float AVATAR_CHAR_CONTROLLER_RADIUS				= 0.5f;
    public const float MAX_FLOOR_DISTANCE 							= 100.0f;
    public const float SHADOW_FLOOR_DISTANCE                        = 0.05f;

	public const float POST_HIT_RECOVERY_TIME 						= 3.0f;
	public const float VERTICAL_ELASTICITY_TIME_MULTIPLIER			= 3.0f;
	public const float VERTICAL_ELASTICITY_MAX_SPEED				= 40.0f;
	public const float VERTICAL_ELASTICITY2_MAX_SPEED			    = 120.0f;
	public const float VERTICAL_ELASTICITY2_MIN_SPEED				= 40.0f;
	public const float SIDE_IMPACT_MIN_SPEED						= 5.0f;
	public const float SIDE_IMPACT_MAX_SPEED						= 15.0f;
	public const float SIDE_IMPACT_TIME_MULTIPLIER					= 2.0f;
	public const float SIDE_IMPACT_SNOWMOBILE_MIN_SPEED				= 30.0f;
	public const float SIDE_IMPACT_SNOWMOBILE_MAX_SPEED				= 50.0f;
    


	/// <summary>
	/// Unity serializes these public fields, so values saved on a prefab or scene object override
	/// the initializers shown here.
	/// </summary>
	public float MinSpeed 											= 20.0f;
	public float MaxSpeed 											= 40.0f;
    public float MaxSpeedSprinting 									= 60.0f;
    public float MaxSpeedSprintingDuration 							= 1.0f;
	public float MaxSpeedNitro 										= 80.0f;
	public float MaxSpeedVertical 									= 80.0f;
    public float Acceleration 										= 7.0f;
    public float AccelerationSprinting 								= 12.0f;
    public float AccelerationNitro 									= 24.0f;
	public float Gravity 											= -80.0f;
	public float RotationSpeed 										= 100.0f;
    public float RotationSpeedSprinting 							= 75.0f;

    public float BrakingAccelerationMin 							= 5.0f;
	public float BrakingAccelerationMax 							= 30.0f;
	public float BrakingAccelerationTime 							= 1.0f;
    public float BrakingRotationSpeed                               = 300.0f;
	public float BrakingMinSpeedFactor 								= 0.5f;
	public float SpeedVectorForwardVectorAlignmentSpeedFactor 		= 0.7f;
	public float TrackNormalAvatarNormalAlignmentSpeedFactor		= 0.9f;
	public float TrackForwardAvatarForwardAlignmentSpeedFactor 		= 0.5f;
	
	public float JumpSpeed 											= 25.0f;
    public float SecondJumpSpeed                                    = 25.0f;
    public float MinTimeBetweenJumps                                = 0.1f;
    public float MinDoubleJumpSpeed                                 = -20.0f;

	public float JumpWaterSkippingTimeTolerance						= 0.5f;
    public float JumpOnFloorTimeTolerance                           = 0.1f;
    public float StompSpeed                                         = 25.0f;
	public float StompSplashDamageRadius							= 5.0f;
	public float MaxAvatarFloorRotation 							= 45.0f;
	public float AvatarDyingBelowFloorDistance 						= -30.0f;
	/// <summary>
	/// No initializer, so it starts false unless set in the inspector.
	/// </summary>
	public bool ApplyHandicapWhileSprinting;
	public float AvatarHitWallBounceSpeed							= 30.0f;
	
	public float AvatarHitWallBounceVerticalSpeed					= 25.0f;
	public float AvatarHitWallSecondBounceVerticalSpeed				= 14.0f;
	public float MinBounceDurationTime								= 0.5f;
	public float MaxBounceDurationTime								= 1.0f;

	public float PortalExitInvulnerabilityTime						= 2.0f;
	public float RespawnInvulnerabilityTime							= 3.0f;
	public float ResurrectInvulnerabilityTime						= 8.0f;
	public float LuckyBreakInvulnerabilityTime						= 3.0f;
	public float ShieldInvulnerabilityTime							= 3.0f;
	public float VehicleLostInvulnerabilityTime						= 1.0f;

	public float EarlyStartDuration									= 4.0f;
	public float EarlyStartSpeed									= 1000.0f;

	public float NitroFuelConsumptionRate							= 25.0f;
	public float LuckCloverAdd										= 0.6f;

    /// <summary>
    /// Cache for the shop entry, filled lazily by GetShopItem and reused by every later Luck read.
    /// </summary>
    private ItemInfo                    shopItem;

    /// <summary>
    /// Example: an item with Upgrades 2 yields UpgradeVal3; Upgrades 5 or -1 matches no case and
    /// yields the 0.01 default, as does a missing item.
    /// </summary>
    public float Luck {
        get {
            float               val     = 0.01f;

            shopItem = GetShopItem();
            if( shopItem != null) {
                switch( shopItem.Upgrades ) {
                    case 0: val = shopItem.UpgradeVal; break;
                    case 1: val = shopItem.UpgradeVal2; break;
                    case 2: val = shopItem.UpgradeVal3;  break;
                    case 3: val = shopItem.UpgradeVal4;  break;
                    case 4: val = shopItem.UpgradeVal5;  break;
                }
            }
            return val;

        }
    }


    /// <summary>
    /// Queries the shop only while the cache is null, so a found item is never looked up again,
    /// while a null result is retried on the next call.
    /// </summary>
    ItemInfo GetShopItem() {
        if( shopItem == null ) {
            shopItem = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem( 108 );
        }

        return shopItem;
    }
}
