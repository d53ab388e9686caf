/*
 * Turns gameplay happenings into GameEvent objects and hands them to GameEventDispatcher. It keeps
 * one static instance per event type, so a dispatch normally allocates nothing. Each Dispatch
 * method overwrites the shared instance's fields and sends it. Methods that take an event id guard
 * their instance with a flag. If such a method is re-entered while its own dispatch is still
 * running, a freshly built event is sent instead, so the outer dispatch keeps its values.
 * Listeners that keep data past a dispatch must copy it, because the same object returns with new
 * values.
 */
using UnityEngine;

/// <summary>
/// Factory to create and dispatch mission events.
/// </summary>
public class MissionEventFactory
{
    /// <summary>
    /// One shared instance per event type. The matching Dispatch method overwrites their
    /// constructor values before each send.
    /// </summary>
    private static MissionEvent missionEvent = new MissionEvent(string.Empty, 0);
    private static ItemCollectedEvent itemCollectedEvent = new ItemCollectedEvent(null, string.Empty);
    private static ItemDestroyedEvent itemDestroyedEvent = new ItemDestroyedEvent(null, string.Empty);
    private static MissionDistanceEvent missionDistanceEvent = new MissionDistanceEvent(string.Empty, 0, 0);
    private static MissionTimeEvent missionTimeEvent = new MissionTimeEvent(string.Empty, 0, 0);
    private static MissionVehicleDistanceEvent missionVehicleDistanceEvent = new MissionVehicleDistanceEvent(0, 0, VehicleType.None);
    private static NearMissEvent nearMissEvent = new NearMissEvent(null, string.Empty);
    private static NpcKilledEvent npcKilledEvent = new NpcKilledEvent(NpcType.None, NpcKilledEvent.KillType.Hit);
    private static WeatherEvent weatherEvent = new WeatherEvent(string.Empty);
    private static VehicleEquippedEvent vehicleEquippedEvent = new VehicleEquippedEvent(VehicleType.None, VehicleType.None);
    private static NpcBehidEvent npcBehindEvent = new NpcBehidEvent(NpcType.None);
    private static ShopItemEvent shopItemEvent = new ShopItemEvent(string.Empty, null);
    private static MissionPointsEvent missionPointsEvent = new MissionPointsEvent(string.Empty, 0);
    private static MissionSkulliesEvent missionSkulliesEvent = new MissionSkulliesEvent(string.Empty, 0, PickupLocationType.Floor);

    /// <summary>
    /// Each flag is true only while its method's Dispatch call is running on the shared instance.
    /// </summary>
    private static bool dispatchingMissionEvent;
    private static bool dispatchingMissionDistanceEvent;
    private static bool dispatchingMissionTimeEvent;
    private static bool dispatchingMissionPointsEvent;
    private static bool dispatchinMissionSkulliesEvent;
    private static bool dispatchingWeatherEvent;
    private static bool dispatchingShopItemEvent;

    /// <summary>
    /// Dispatches a mission event.
    /// </summary>
    /// <param name="eventId">Id of the mission.</param>
    /// <param name="amount">Argument of the event.</param>
    public static void DispatchMissionEvent(string eventId, int amount)
    {
        // For example, a listener handling ACTION_JUMP calls DispatchMissionEvent(ACTION_STOMP,
        // 1). The flag is set, so the stomp goes out as a new MissionEvent, and later listeners of
        // the jump still read the jump id and amount.
        if (!dispatchingMissionEvent)
        {
            dispatchingMissionEvent = true;
            missionEvent.Name = eventId;
            missionEvent.amount = amount;
            GameEventDispatcher.Dispatch(null, missionEvent);
            // Cleared after Dispatch returns, so the next top-level call uses the shared instance
            // again.
            dispatchingMissionEvent = false;
        }
        else
        {
            // Re-entered call. A new instance leaves the shared one untouched for the listeners
            // still to run.
            GameEventDispatcher.Dispatch(null, new MissionEvent(eventId, amount));
        }
    }

    /// <summary>
    /// Dispatches an ItemCollectedEvent.
    /// </summary>
    /// <param name="item">Item collected.</param>
    public static void DispatchItemCollectedEvent(Item item)
    {
        // No re-entry flag here, so the single instance is always reused. The tag is read from the
        // item's GameObject, so a null item raises a NullReferenceException before anything is
        // dispatched.
        itemCollectedEvent.item = item;
		itemCollectedEvent.itemTag = item.gameObject.tag;
        GameEventDispatcher.Dispatch(null, itemCollectedEvent);
        // Only item is cleared, so the static event holds no Item reference between dispatches.
        // itemTag keeps its last value.
        itemCollectedEvent.item = null;
    }

    /// <summary>
    /// Dispatches an ItemDestroyedEvent.
    /// </summary>
    /// <param name="item">Item destroyed.</param>
    public static void DispatchItemDestroyedEvent(Item item)
    {
        // Same pattern as the collected event: no flag, the tag comes from item.gameObject, and
        // item is cleared after dispatch.
        itemDestroyedEvent.item = item;
        itemDestroyedEvent.itemTag = item.gameObject.tag;
        GameEventDispatcher.Dispatch(null, itemDestroyedEvent);
        itemDestroyedEvent.item = null;
    }

    /// <summary>
    /// Dispatches a mission distance event.
    /// </summary>
    /// <param name="eventId">Id of the mission.</param>
    /// <param name="total">Amount to add to complete the mission.</param>
    /// <param name="partial">Amount completed of the mission.</param>
    public static void DispatchMissionDistanceEvent(string eventId, int total, int partial)
    {
        if (!dispatchingMissionDistanceEvent)
        {
            dispatchingMissionDistanceEvent = true;
            // Name is rewritten on every call, so the same object carries GRIND_DISTANCE on one
            // call and WARP_DISTANCE on the next.
            missionDistanceEvent.Name = eventId;
            missionDistanceEvent.total = total;
            missionDistanceEvent.partial = partial;
            GameEventDispatcher.Dispatch(null, missionDistanceEvent);
            dispatchingMissionDistanceEvent = false;
        }
        else
        {
            GameEventDispatcher.Dispatch(null, new MissionDistanceEvent(eventId, total, partial));
        }
    }

    /// <summary>
    /// Dispatches an mission time event.
    /// </summary>
    /// <param name="eventId">Id of the mission.</param>
    /// <param name="total">Amount to add to complete the mission.</param>
    /// <param name="partial">Amount completed of the mission.</param>
    public static void DispatchMissionTimeEvent(string eventId, int total, int partial)
    {
        if (!dispatchingMissionTimeEvent)
        {
            dispatchingMissionTimeEvent = true;
            // Same guard and reuse as the distance dispatch, applied to the time instance with ids
            // such as AIR_TIME.
            missionTimeEvent.Name = eventId;
            missionTimeEvent.total = total;
            missionTimeEvent.partial = partial;
            GameEventDispatcher.Dispatch(null, missionTimeEvent);
            dispatchingMissionTimeEvent = false;
        }
        else
        {
            GameEventDispatcher.Dispatch(null, new MissionTimeEvent(eventId, total, partial));
        }
    }

    /// <summary>
    /// Dispatches an mission distance vehicle event.
    /// </summary>
    /// <param name="total">Amount to add to complete the mission.</param>
    /// <param name="partial">Amount completed of the mission.</param>
    /// <param name="vehicle">Vehicle used.</param>
    public static void DispatchMissionVehicleDistanceEvent(int total, int partial, Vehicle vehicle)
    {
        // Name stays VEHICLE_DISTANCE from the constructor, and only the numbers and vehicle type
        // change. There is no re-entry flag. A null vehicle throws when its vehicleType is read,
        // after total and partial have already been written.
        missionVehicleDistanceEvent.total = total;
        missionVehicleDistanceEvent.partial = partial;
        missionVehicleDistanceEvent.vehicleType = vehicle.vehicleType;
        GameEventDispatcher.Dispatch(null, missionVehicleDistanceEvent);
    }

    /// <summary>
    /// Dispatches a mission points event.
    /// </summary>
    /// <param name="eventId">Id of the mission.</param>
    /// <param name="points">Required points to complete the mission.</param>
    public static void DispatchMissionPointsEvent(string eventId, int points)
    {
        if (!dispatchingMissionPointsEvent)
        {
            dispatchingMissionPointsEvent = true;
            // Same guard as the other id-based dispatches. points is copied onto the shared
            // instance only when it is not already being dispatched.
            missionPointsEvent.Name = eventId;
            missionPointsEvent.points = points;
            GameEventDispatcher.Dispatch(null, missionPointsEvent);
            dispatchingMissionPointsEvent = false;
        }
        else
        {
            GameEventDispatcher.Dispatch(null, new MissionPointsEvent(eventId, points));
        }
    }

    /// <summary>
    /// Dispatches the mission skullies collected event.
    /// </summary>
    /// <param name="eventId">Id of the mission.</param>
    /// <param name="amount">Number of skullies collected.</param>
    /// <param name="skulliesLocation">Where the skullies were located.</param>
    public static void DispatchMissionSkulliesEvent(string eventId, int amount, PickupLocationType skulliesLocation)
    {
        if (!dispatchinMissionSkulliesEvent)
        {
            dispatchinMissionSkulliesEvent = true;
            // Same guard pattern. The location travels with the amount, so a listener can separate
            // pickups by where they lay.
            missionSkulliesEvent.Name = eventId;
            missionSkulliesEvent.amount = amount;
            missionSkulliesEvent.skulliesLocation = skulliesLocation;
            GameEventDispatcher.Dispatch(null, missionSkulliesEvent);
            dispatchinMissionSkulliesEvent = false;
        }
        else
        {
            GameEventDispatcher.Dispatch(null, new MissionSkulliesEvent(eventId, amount, skulliesLocation));
        }
    }

    /// <summary>
    /// Dispatches a NearMissEvent.
    /// </summary>
    /// <param name="item">Item collected.</param>
    public static void DispatchNearMissEvent(Item item, string itemTag)
    {
        // The tag comes from the caller, not from item.gameObject, so a null item does not fail
        // here. item is cleared after dispatch.
        nearMissEvent.item = item;
        nearMissEvent.itemTag = itemTag;
        GameEventDispatcher.Dispatch(null, nearMissEvent);
        nearMissEvent.item = null;
    }

    /// <summary>
    /// Dispatches a NpcKilledEvent.
    /// </summary>
    /// <param name="npcType">Type of the Npc.</param>
    /// <param name="killType">The type of killed by.</param>
    public static void DispatchNpcKilledEvent(NpcType npcType, NpcKilledEvent.KillType killType)
    {
        // Both fields are overwritten on every call and never reset. There is no re-entry flag.
        npcKilledEvent.npcType = npcType;
        npcKilledEvent.killType = killType;
        GameEventDispatcher.Dispatch(null, npcKilledEvent);
    }
    /// <summary>
    /// Dispatches a weather event.
    /// </summary>
    /// <param name="eventId">Weather Id.</param>
    public static void DispatchWeatherEvent(string eventId)
    {
        if (!dispatchingWeatherEvent)
        {
            dispatchingWeatherEvent = true;
            // The weather id is the whole payload; it becomes the event's Name.
            weatherEvent.Name = eventId;
            GameEventDispatcher.Dispatch(null, weatherEvent);
            dispatchingWeatherEvent = false;
        }
        else
        {
            GameEventDispatcher.Dispatch(null, new WeatherEvent(eventId));
        }
    }

    /// <summary>
    /// Dispatches a VehicleEquippedEvent.
    /// </summary>
    /// <param name="vehicle">The type of the equipped vehicle.</param>
    /// <param name="previousVehicle">The type of the vehicle before.</param>
    public static void DispatchVehicleEquippedEvent(Vehicle vehicle, Vehicle previousVehicle)
    {
        // vehicle must not be null because its type is read directly. A null previousVehicle is
        // reported as VehicleType.None.
        vehicleEquippedEvent.vehicleType = vehicle.vehicleType;

        if (previousVehicle != null)
        {
            vehicleEquippedEvent.vehicleTypePrevious = previousVehicle.vehicleType;
        }
        else
        {
            vehicleEquippedEvent.vehicleTypePrevious = VehicleType.None;
        }

        GameEventDispatcher.Dispatch(null, vehicleEquippedEvent);
    }

    /// <summary>
    /// Dispatches a NpcBehidEvent.
    /// </summary>
    /// <param name="npcType">Type of the Npc.</param>
    public static void DispatchNpcBehindEvent(NpcType npcType)
    {
        // The single instance is reused without a flag, and npcType is overwritten on each call.
        npcBehindEvent.npcType = npcType;
        GameEventDispatcher.Dispatch(null, npcBehindEvent);
    }

    public static void DispatchShopItemEvent(string eventId, ItemInfo shopItem)
    {
        // Same re-entry guard as the mission dispatches. shopItem is stored as given, null
        // included, and is not cleared after dispatch.
        if (!dispatchingShopItemEvent)
        {
            dispatchingShopItemEvent = true;
            shopItemEvent.Name = eventId;
            shopItemEvent.shopItem = shopItem;
            GameEventDispatcher.Dispatch(null, shopItemEvent);
            dispatchingShopItemEvent = false;
        }
        else
        {
            GameEventDispatcher.Dispatch(null, new ShopItemEvent(eventId, shopItem));
        }
    }
}
