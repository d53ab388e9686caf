/*
 * A mission played on the track: missionType names the mission event it counts (see MissionType)
 * and the other fields narrow it. The requirements (usingVehicleId, avatarState, gameDifficulty,
 * location, weatherId, weatherLevel, adrenalineMultiplier) must hold when an event comes for it to
 * count, and ValidateRequirements tells whether they hold now; itemId, itemTag, itemType, npcType
 * and previousVehicleId pick the items, NPCs and vehicles of the events. Every field is a name or
 * number as text, empty for any. Distances and times add what the event adds, or with singleEvent
 * keep the best single total (one run, one stretch); counts add one per event; combos and
 * adrenaline levels keep the best. singleLife loses the progress with a life, singleSession at the
 * start of a run. minPlayerLevel keeps the mission from being offered below that player level.
 */
using System;
using UnityEngine;

/// <summary>
/// Carries one mission event from the dispatcher into the base progress rules. The base class
/// registers the ids from GetEventIds while the mission is active and passes each event to
/// OnMissionEvent, which casts it to the type its missionType expects and ignores it if the cast
/// fails. It then checks the event's item, NPC or vehicle filters and ValidateRequirements. Counts
/// go through AddProgress, totals through AddAmount, and bests through SetBest, and all of them end
/// in SetProgress, which caps the value and completes the mission. lastPoints is the only state
/// kept within a run and is cleared by ResetRunState.
/// </summary>
public class MissionInGame : Mission
{
	public MissionType missionType;

	public bool singleSession;

	public bool singleLife;

	public bool singleEvent;

	public string avatarState = string.Empty;

	public string gameDifficulty = string.Empty;

	public string usingVehicleId = string.Empty;

	public string previousVehicleId = string.Empty;

	public string weatherId = string.Empty;

	public string weatherLevel = string.Empty;

	public string minPlayerLevel = string.Empty;

	public string location = string.Empty;

	public string itemId = string.Empty;

	public string itemTag = string.Empty;

	public string itemType = string.Empty;

	public string npcType = string.Empty;

	public string adrenalineMultiplier = string.Empty;

	/// <summary>
	/// The score of the last points event of this run, to count only what each event adds.
	/// </summary>
	private int lastPoints;

	public override bool CanBeActivated(int iteration, int difficulty)
	{
		if (!base.CanBeActivated(iteration, difficulty))
		{
			return false;
		}
		// A minPlayerLevel that is not a number parses to 0, so it only asks for level 0.
		if (!string.IsNullOrEmpty(minPlayerLevel) && PlayerAccount.GameData.Level < ParseInt(minPlayerLevel))
		{
			return false;
		}
		return true;
	}

	public override void LifeLost()
	{
		// SetProgress(0) tells the receiver of the loss without a report, and does nothing if the
		// progress is already 0.
		if (singleLife && missionActive && !completed)
		{
			SetProgress(0);
		}
	}

	public override void SessionStarted()
	{
		base.SessionStarted();
		// A new run also starts a new life, so singleLife progress is lost here too.
		// base.SessionStarted has already cleared lastPoints.
		if ((singleSession || singleLife) && missionActive && !completed)
		{
			SetProgress(0);
		}
	}

	/// <summary>
	/// True when the player's vehicle, state and adrenaline, the level's difficulty and location
	/// and the weather are those the mission asks for.
	/// </summary>
	public bool ValidateRequirements()
	{
		// Passes true so the avatar's active vehicle is checked against usingVehicleId.
		return ValidateRequirements(true);
	}

	protected override void ResetRunState()
	{
		lastPoints = 0;
	}

	protected override string[] GetEventIds()
	{
		// Several mission types share one event id and are told apart in OnMissionEvent.
		// HoldAdrenalineMultiplier listens to the reached-distance event so that it can measure
		// the distance held.
		switch (missionType)
		{
		case MissionType.ReachDistance:
		case MissionType.HoldAdrenalineMultiplier:
			return new string[] { MissionDistanceEvent.REACHED_DISTANCE };
		case MissionType.TravelDistanceNoAccidents:
			return new string[] { MissionDistanceEvent.NO_ACCIDENTS_DISTANCE };
		case MissionType.TravelDistanceSprinting:
			return new string[] { MissionDistanceEvent.SPRINTING_DISTANCE };
		case MissionType.TravelDistanceVehicle:
			return new string[] { MissionVehicleDistanceEvent.EVENT_ID };
		case MissionType.TravelDistanceWarp:
			return new string[] { MissionDistanceEvent.WARP_DISTANCE };
		case MissionType.TravelDistanceGrind:
			return new string[] { MissionDistanceEvent.GRIND_DISTANCE };
		case MissionType.TravelDistanceReaperClose:
			return new string[] { MissionDistanceEvent.REAPER_CLOSE_DISTANCE };
		case MissionType.SurviveTime:
			return new string[] { MissionTimeEvent.ALIVE_TIME };
		case MissionType.AdrenalineTime:
			return new string[] { MissionTimeEvent.ADRENALINE_TIME };
		case MissionType.AirTime:
			return new string[] { MissionTimeEvent.AIR_TIME };
		case MissionType.ScorePoints:
			return new string[] { MissionPointsEvent.SCORE_POINTS };
		case MissionType.CollectSkullies:
		case MissionType.CollectSkulliesOnAir:
		case MissionType.CollectSkulliesTreasureCave:
			return new string[] { MissionSkulliesEvent.SKULLIES_COLLECTED };
		case MissionType.CollectSkulliesCombo:
			return new string[] { MissionSkulliesEvent.SKULLIES_COLLECTED_COMBO };
		case MissionType.ReachAdrenalineMultiplier:
			return new string[] { MissionEvent.REACHED_ADRENALINE_MULTIPLIER };
		case MissionType.NearMiss:
			return new string[] { NearMissEvent.EVENT_ID };
		case MissionType.TrapTriggered:
			return new string[] { MissionEvent.TRAP_TRIGGERED };
		case MissionType.UseWarp:
			return new string[] { MissionEvent.WARP_USED };
		case MissionType.UseShield:
			return new string[] { MissionEvent.SHIELD_USED };
		case MissionType.UseSafetySpring:
			return new string[] { MissionEvent.SAFETY_SPRING_USED };
		case MissionType.UseResurrect:
			return new string[] { MissionEvent.RESURRECT_USED };
		case MissionType.GetLuckyBreak:
			return new string[] { MissionEvent.GOT_LUCKY_BREAK };
		case MissionType.ReaperSpawn:
			return new string[] { MissionEvent.REAPER_SPAWN };
		case MissionType.Jump:
			return new string[] { MissionEvent.ACTION_JUMP };
		case MissionType.DoubleJump:
			return new string[] { MissionEvent.ACTION_DOUBLEJUMP };
		case MissionType.Slalom:
			return new string[] { MissionEvent.ACTION_SLALOM };
		case MissionType.Stomp:
			return new string[] { MissionEvent.ACTION_STOMP };
		case MissionType.CollectItem:
			return new string[] { ItemCollectedEvent.EVENT_ID };
		case MissionType.DestroyItem:
			return new string[] { ItemDestroyedEvent.EVENT_ID };
		case MissionType.KillNpc:
		case MissionType.SmashNpc:
			return new string[] { NpcKilledEvent.EVENT_ID };
		case MissionType.LeaveNpcBehind:
			return new string[] { NpcBehidEvent.EVENT_ID };
		case MissionType.EquipVehicle:
			return new string[] { VehicleEquippedEvent.EVENT_ID };
		case MissionType.StartWeather:
			return new string[] { WeatherEvent.STARTED_WEATHER };
		case MissionType.SurviveWeather:
			return new string[] { WeatherEvent.SURVIVED_WEATHER };
		}
		// A type not listed here listens to no event, so its progress never moves.
		return new string[0];
	}

	protected override void OnMissionEvent(GameEvent e)
	{
		switch (missionType)
		{
		case MissionType.ReachDistance:
		case MissionType.TravelDistanceNoAccidents:
		case MissionType.TravelDistanceSprinting:
		case MissionType.TravelDistanceWarp:
		case MissionType.TravelDistanceGrind:
		case MissionType.TravelDistanceReaperClose:
			{
				MissionDistanceEvent distanceEvent = e as MissionDistanceEvent;
				if (distanceEvent != null && ValidateRequirements(true))
				{
					// The event carries the running total and the part just added, and AddAmount
					// picks one of them depending on singleEvent.
					AddAmount(distanceEvent.total, distanceEvent.partial);
				}
			}
			break;
		case MissionType.TravelDistanceVehicle:
			{
				MissionVehicleDistanceEvent vehicleEvent = e as MissionVehicleDistanceEvent;
				// The vehicle is matched from the event itself, so ValidateRequirements(false)
				// skips comparing it with the avatar's active vehicle.
				if (vehicleEvent != null && MatchesName(usingVehicleId, vehicleEvent.vehicleType.ToString()) && ValidateRequirements(false))
				{
					AddAmount(vehicleEvent.total, vehicleEvent.partial);
				}
			}
			break;
		case MissionType.HoldAdrenalineMultiplier:
			{
				MissionDistanceEvent distanceEvent = e as MissionDistanceEvent;
				if (distanceEvent != null)
				{
					// The hold is broken as soon as the multiplier (or another requirement) is lost.
					if (ValidateRequirements(true))
					{
						// Only the newly travelled part counts, so progress measures the distance
						// held without a break.
						AddProgress(distanceEvent.partial);
					}
					else
					{
						// Losing any requirement drops the hold to zero, and the next qualifying
						// event starts a new one.
						SetProgress(0);
					}
				}
			}
			break;
		case MissionType.SurviveTime:
		case MissionType.AdrenalineTime:
		case MissionType.AirTime:
			{
				MissionTimeEvent timeEvent = e as MissionTimeEvent;
				if (timeEvent != null && ValidateRequirements(true))
				{
					AddAmount(timeEvent.total, timeEvent.partial);
				}
			}
			break;
		case MissionType.ScorePoints:
			{
				MissionPointsEvent pointsEvent = e as MissionPointsEvent;
				if (pointsEvent != null)
				{
					// The score events carry the running score, so the difference is what this
					// event added. For example, with lastPoints 500, an event of 800 adds 300.
					int added = pointsEvent.points - lastPoints;
					if (added < 0)
					{
						// A score lower than the last one is taken as a fresh count. With
						// lastPoints 800, an event of 200 adds 200.
						added = pointsEvent.points;
					}
					// This is updated even when the requirements fail, so points scored while they
					// don't hold are never counted later.
					lastPoints = pointsEvent.points;
					if (ValidateRequirements(true))
					{
						AddAmount(pointsEvent.points, added);
					}
				}
			}
			break;
		case MissionType.CollectSkullies:
		case MissionType.CollectSkulliesOnAir:
		case MissionType.CollectSkulliesTreasureCave:
			{
				MissionSkulliesEvent skulliesEvent = e as MissionSkulliesEvent;
				if (skulliesEvent != null && MatchesLocation(skulliesEvent.skulliesLocation) && ValidateRequirements(true))
				{
					// Each pickup's amount serves both as the single-event total and as the part
					// to add.
					AddAmount(skulliesEvent.amount, skulliesEvent.amount);
				}
			}
			break;
		case MissionType.CollectSkulliesCombo:
			{
				MissionSkulliesEvent skulliesEvent = e as MissionSkulliesEvent;
				if (skulliesEvent != null && ValidateRequirements(true))
				{
					// A combo is a best, not a sum. Only a bigger combo than the current progress
					// moves it.
					SetBest(skulliesEvent.amount);
				}
			}
			break;
		case MissionType.ReachAdrenalineMultiplier:
			{
				MissionEvent missionEvent = e as MissionEvent;
				if (missionEvent != null && ValidateRequirements(true))
				{
					SetBest(missionEvent.amount);
				}
			}
			break;
		case MissionType.NearMiss:
			{
				NearMissEvent nearMissEvent = e as NearMissEvent;
				if (nearMissEvent != null && MatchesItem(nearMissEvent.item, nearMissEvent.itemTag) && ValidateRequirements(true))
				{
					AddProgress(1);
				}
			}
			break;
		case MissionType.CollectItem:
			{
				ItemCollectedEvent collectedEvent = e as ItemCollectedEvent;
				if (collectedEvent != null && MatchesItem(collectedEvent.item, collectedEvent.itemTag) && ValidateRequirements(true))
				{
					AddProgress(1);
				}
			}
			break;
		case MissionType.DestroyItem:
			{
				ItemDestroyedEvent destroyedEvent = e as ItemDestroyedEvent;
				if (destroyedEvent != null && MatchesItem(destroyedEvent.item, destroyedEvent.itemTag) && ValidateRequirements(true))
				{
					AddProgress(1);
				}
			}
			break;
		case MissionType.KillNpc:
		case MissionType.SmashNpc:
			{
				NpcKilledEvent killedEvent = e as NpcKilledEvent;
				// Both types listen to the same kill event and are told apart by the kind of kill.
				NpcKilledEvent.KillType killType = (missionType == MissionType.SmashNpc) ? NpcKilledEvent.KillType.Smash : NpcKilledEvent.KillType.Hit;
				if (killedEvent != null && killedEvent.killType == killType && MatchesName(npcType, killedEvent.npcType.ToString()) && ValidateRequirements(true))
				{
					AddProgress(1);
				}
			}
			break;
		case MissionType.LeaveNpcBehind:
			{
				NpcBehidEvent behindEvent = e as NpcBehidEvent;
				if (behindEvent != null && MatchesName(npcType, behindEvent.npcType.ToString()) && ValidateRequirements(true))
				{
					AddProgress(1);
				}
			}
			break;
		case MissionType.EquipVehicle:
			{
				VehicleEquippedEvent equippedEvent = e as VehicleEquippedEvent;
				// The event names both the new and the previous vehicle, so the avatar's vehicle
				// is not consulted.
				if (equippedEvent != null
					&& MatchesName(usingVehicleId, equippedEvent.vehicleType.ToString())
					&& MatchesName(previousVehicleId, equippedEvent.vehicleTypePrevious.ToString())
					&& ValidateRequirements(false))
				{
					AddProgress(1);
				}
			}
			break;
		// These are uses of items and actions, reaper spawns and weathers. The event's contents
		// are not read, and each event that meets the requirements counts one.
		default:
			// Uses of items and actions, the reaper and weathers: one per event.
			if (ValidateRequirements(true))
			{
				AddProgress(1);
			}
			break;
		}
	}

	/// <summary>
	/// Adds what an event adds, or with singleEvent keeps the best total of one event.
	/// </summary>
	private void AddAmount(int total, int added)
	{
		if (singleEvent)
		{
			// With singleEvent the best single total is kept. For example, after stretches of 300
			// and then 200 the progress stays 300, where adding would give 500.
			SetBest(total);
		}
		else
		{
			AddProgress(added);
		}
	}

	private void SetBest(int value)
	{
		// SetProgress caps the value at ParameterAmount. With progress 5 and an amount of 10, a
		// value of 3 is ignored and a value of 12 becomes 10, which completes the mission.
		if (value > progress)
		{
			SetProgress(value);
		}
	}

	private bool ValidateRequirements(bool checkVehicle)
	{
		// The avatar is looked up only when a vehicle, avatar-state or adrenaline requirement is
		// set. If one is needed and none is found, the requirements fail.
		bool needsAvatar = (checkVehicle && !string.IsNullOrEmpty(usingVehicleId)) || !string.IsNullOrEmpty(avatarState) || !string.IsNullOrEmpty(adrenalineMultiplier);
		PlayerAvatar avatar = null;
		if (needsAvatar)
		{
			if (MonoBehaviorSingleton<CharHelper>.IsAvailable())
			{
				avatar = CharHelper.GetAvatar();
			}
			if (avatar == null)
			{
				return false;
			}
		}
		// When no avatar was needed, usingVehicleId is empty and the match passes even with a null
		// name.
		if (checkVehicle && !MatchesName(usingVehicleId, avatar != null ? avatar.ActiveVehicleType.ToString() : null))
		{
			return false;
		}
		if (!MatchesName(avatarState, avatar != null ? CharHelper.GetAvatarState().ToString() : null))
		{
			return false;
		}
		// avatar cannot be null here, since a non-empty adrenalineMultiplier made it needed. The
		// value is a minimum level, not an exact one.
		if (!string.IsNullOrEmpty(adrenalineMultiplier) && avatar.adrenaline.GetLevel() < ParseInt(adrenalineMultiplier))
		{
			return false;
		}
		if (!MatchesName(gameDifficulty, LevelStartPreferences.Difficulty.ToString()))
		{
			return false;
		}
		if (!MatchesName(location, LevelStartPreferences.Location.ToString()))
		{
			return false;
		}
		// WeatherManager is required only when a weather requirement is set. Without it the
		// requirement cannot hold.
		if (!string.IsNullOrEmpty(weatherId) || !string.IsNullOrEmpty(weatherLevel))
		{
			if (!MonoBehaviorSingleton<WeatherManager>.IsAvailable())
			{
				return false;
			}
			WeatherManager weatherManager = MonoBehaviorSingleton<WeatherManager>.Instance;
			if (!MatchesName(weatherId, weatherManager.ActiveWeatherType.ToString()))
			{
				return false;
			}
			// weatherLevel is a minimum, so a stronger weather of the same type also qualifies.
			if (!string.IsNullOrEmpty(weatherLevel) && weatherManager.ActiveWeatherLevel < ParseInt(weatherLevel))
			{
				return false;
			}
		}
		return true;
	}

	private bool MatchesItem(Item item, string tag)
	{
		// Unlike MatchesName, the tag and the item id are compared with exact case. An item-based
		// filter fails when the event has no item.
		if (!string.IsNullOrEmpty(itemTag) && tag != itemTag)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(itemId) && (item == null || item.itemId != itemId))
		{
			return false;
		}
		if (!string.IsNullOrEmpty(itemType) && (item == null || !MatchesName(itemType, item.itemType.ToString())))
		{
			return false;
		}
		return true;
	}

	private bool MatchesLocation(PickupLocationType skulliesLocation)
	{
		// Only these two types filter by where the skullies were picked up. The others count them
		// anywhere.
		switch (missionType)
		{
		case MissionType.CollectSkulliesOnAir:
			return skulliesLocation == PickupLocationType.Air;
		case MissionType.CollectSkulliesTreasureCave:
			return skulliesLocation == PickupLocationType.TreasureCave;
		}
		return true;
	}

	/// <summary>
	/// True when no name is asked for, or the name is the asked one whatever its case.
	/// </summary>
	private static bool MatchesName(string wanted, string actual)
	{
		// A null actual name, such as when there is no avatar, fails any name that is asked for.
		return string.IsNullOrEmpty(wanted) || string.Equals(wanted, actual, StringComparison.OrdinalIgnoreCase);
	}

	private static int ParseInt(string text)
	{
		int value;
		// This uses the current culture's parsing. Text that is not an integer gives 0, so a level
		// requirement written that way asks for no minimum.
		if (int.TryParse(text, out value))
		{
			return value;
		}
		return 0;
	}
}
