/*
 * What an in-game mission counts, each fed by one mission event (MissionInGame listens to it):
 * distances in metres and times in seconds from the distance and time events, score points,
 * skullies, adrenaline levels, uses of items and actions, items, NPCs, vehicles and weathers. Mob
 * data names these values as they are.
 */
public enum MissionType
{
	/// <summary>Metres travelled (reacheddistance).</summary>
	ReachDistance,
	/// <summary>Metres travelled without an accident (noaccidentsdistance).</summary>
	TravelDistanceNoAccidents,
	/// <summary>Metres sprinted (sprintingdistance).</summary>
	TravelDistanceSprinting,
	/// <summary>Metres on a vehicle, usingVehicleId for one kind (vehicledistance).</summary>
	TravelDistanceVehicle,
	/// <summary>Metres warped (warpdistance).</summary>
	TravelDistanceWarp,
	/// <summary>Metres grinding (grinddistance).</summary>
	TravelDistanceGrind,
	/// <summary>Metres close to the reaper (reaperclosedistance).</summary>
	TravelDistanceReaperClose,
	/// <summary>Metres travelled at adrenalineMultiplier or above without dropping under it (reacheddistance).</summary>
	HoldAdrenalineMultiplier,
	/// <summary>Seconds alive (survivetime).</summary>
	SurviveTime,
	/// <summary>Seconds of adrenaline (adrenalinetime).</summary>
	AdrenalineTime,
	/// <summary>Seconds in the air (airtime).</summary>
	AirTime,
	/// <summary>Score points (scorepoints).</summary>
	ScorePoints,
	/// <summary>Skullies picked up anywhere (skulliescollected).</summary>
	CollectSkullies,
	/// <summary>The longest skully combo (skulliescollectedcombo).</summary>
	CollectSkulliesCombo,
	/// <summary>Skullies picked up in the air (skulliescollected).</summary>
	CollectSkulliesOnAir,
	/// <summary>Skullies picked up from treasures (skulliescollected).</summary>
	CollectSkulliesTreasureCave,
	/// <summary>The highest adrenaline multiplier (reachedadrenalinemultiplier).</summary>
	ReachAdrenalineMultiplier,
	/// <summary>Near misses, itemTag/itemId for one kind of trap (nearMissEvent).</summary>
	NearMiss,
	/// <summary>Traps set off (traptriggered).</summary>
	TrapTriggered,
	/// <summary>Warps used (warpused).</summary>
	UseWarp,
	/// <summary>Shields used (shieldused).</summary>
	UseShield,
	/// <summary>Safety springs used (safetyspringused).</summary>
	UseSafetySpring,
	/// <summary>Resurrections (resurrectused).</summary>
	UseResurrect,
	/// <summary>Lucky breaks (gotluckybreak).</summary>
	GetLuckyBreak,
	/// <summary>Times the reaper came (reaperspawn).</summary>
	ReaperSpawn,
	/// <summary>Jumps (actionjump).</summary>
	Jump,
	/// <summary>Double jumps (actiondoublejump).</summary>
	DoubleJump,
	/// <summary>Slaloms (actionslalom).</summary>
	Slalom,
	/// <summary>Stomps (actionstomp).</summary>
	Stomp,
	/// <summary>Items picked up, itemId/itemTag/itemType for one kind (itemCollected).</summary>
	CollectItem,
	/// <summary>Items destroyed, itemId/itemTag/itemType for one kind (itemDestroyed).</summary>
	DestroyItem,
	/// <summary>NPCs run into, npcType for one kind (npckilled, Hit).</summary>
	KillNpc,
	/// <summary>NPCs stomped, npcType for one kind (npckilled, Smash).</summary>
	SmashNpc,
	/// <summary>NPCs left behind, npcType for one kind (npcbehind).</summary>
	LeaveNpcBehind,
	/// <summary>Vehicles mounted, usingVehicleId and previousVehicleId for one kind (VehicleEquippedEvent).</summary>
	EquipVehicle,
	/// <summary>Weathers met, weatherId/weatherLevel for one kind (startedWeather).</summary>
	StartWeather,
	/// <summary>Weathers lived through, weatherId/weatherLevel for one kind (survivedWeather).</summary>
	SurviveWeather
}
