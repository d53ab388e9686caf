/*
 * One mob event as the backend announces it: its id, texts and icon, when it starts (Unix seconds,
 * UTC) and for how many days it runs, how many qualifying runs its reward needs and how many the
 * player has, the reward, the requirements of its runs (vehicle, weather, bomb, limits) and the
 * mission a run has to complete. It is read from and written to the JSON object the startup query
 * gives (a Hashtable as MiniJSON reads it), each field under its own name with a lower-case first
 * letter ("challengeId", "defTitle", ..., "requirements": {"maxDistance", ...}, "mission":
 * {"missionType", ...}); enum values are written by name and read by name or number, and a missing
 * field takes its default. The readers here are shared by the other FredMob data classes.
 */
using System;
using System.Collections;
using System.Globalization;

[Serializable]
public class FredMobData
{
	private const string KEY_CHALLENGE_ID = "challengeId";
	private const string KEY_DEF_TITLE = "defTitle";
	private const string KEY_DEF_SUBTITLE = "defSubtitle";
	private const string KEY_DEF_DESCRIPTION = "defDescription";
	private const string KEY_ICON_GROUP = "iconGroup";
	private const string KEY_ICON_ID = "iconId";
	private const string KEY_START_DATE = "startDate";
	private const string KEY_CHALLENGE_DURATION_IN_DAYS = "challengeDurationInDays";
	private const string KEY_QUALIF_OBJECTIVE = "qualifObjective";
	public const string KEY_QUALIF_CURRENT = "qualifCurrent";
	private const string KEY_REQUIREMENTS = "requirements";
	private const string KEY_MISSION = "mission";

	private const long SECONDS_PER_DAY = 24 * 60 * 60;

	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// What a run of the mob must keep to: the limits that end it, the vehicle and weather it is
	/// played with and the bomb.
	/// </summary>
	[Serializable]
	public class RequirementsData
	{
		private const string KEY_MAX_DISTANCE = "maxDistance";
		private const string KEY_MAX_TIME = "maxTime";
		private const string KEY_MAX_DEATHS = "maxDeaths";
		private const string KEY_VEHICLE = "vehicle";
		private const string KEY_VEHICLE_SHOP_ITEM_ID = "vehicleShopItemId";
		private const string KEY_VEHICLE_INDESTRUCTIBLE = "vehicleIndestructible";
		private const string KEY_WEATHER_ID = "weatherId";
		private const string KEY_WEATHER_LEVEL = "weatherLevel";
		private const string KEY_BOMB_TYPE = "bombType";
		private const string KEY_BOMB_DURATION = "bombDuration";

		/// <summary>
		/// The distance, in metres, that ends the run; 0 for none.
		/// </summary>
		public int MaxDistance;
		/// <summary>
		/// The play time, in seconds, that ends the run; 0 for none.
		/// </summary>
		public int MaxTime;
		/// <summary>
		/// The lives of the run; 0 keeps the player's own.
		/// </summary>
		public int MaxDeaths;
		public FredMobVehicleType Vehicle;
		/// <summary>
		/// The shop item (as text) whose model the vehicle takes; empty for the default one.
		/// </summary>
		public string VehicleShopItemId = string.Empty;
		public bool VehicleIndestructible;
		public FredMobWeatherType WeatherId;
		public int WeatherLevel;
		public FredMobBombType BombType;
		/// <summary>
		/// The seconds of the bomb's countdown.
		/// </summary>
		public int BombDuration;

		public RequirementsData()
		{
		}

		public RequirementsData(Hashtable table)
		{
			MaxDistance = ReadInt(table, KEY_MAX_DISTANCE, 0);
			MaxTime = ReadInt(table, KEY_MAX_TIME, 0);
			MaxDeaths = ReadInt(table, KEY_MAX_DEATHS, 0);
			Vehicle = ReadEnum<FredMobVehicleType>(table, KEY_VEHICLE, FredMobVehicleType.NONE);
			VehicleShopItemId = ReadString(table, KEY_VEHICLE_SHOP_ITEM_ID, string.Empty);
			VehicleIndestructible = ReadBool(table, KEY_VEHICLE_INDESTRUCTIBLE, false);
			WeatherId = ReadEnum<FredMobWeatherType>(table, KEY_WEATHER_ID, FredMobWeatherType.NONE);
			WeatherLevel = ReadInt(table, KEY_WEATHER_LEVEL, 0);
			BombType = ReadEnum<FredMobBombType>(table, KEY_BOMB_TYPE, FredMobBombType.NONE);
			BombDuration = ReadInt(table, KEY_BOMB_DURATION, 0);
		}

		public Hashtable ToHashtable()
		{
			Hashtable table = new Hashtable();
			table[KEY_MAX_DISTANCE] = MaxDistance;
			table[KEY_MAX_TIME] = MaxTime;
			table[KEY_MAX_DEATHS] = MaxDeaths;
			table[KEY_VEHICLE] = Vehicle.ToString();
			table[KEY_VEHICLE_SHOP_ITEM_ID] = VehicleShopItemId ?? string.Empty;
			table[KEY_VEHICLE_INDESTRUCTIBLE] = VehicleIndestructible;
			table[KEY_WEATHER_ID] = WeatherId.ToString();
			table[KEY_WEATHER_LEVEL] = WeatherLevel;
			table[KEY_BOMB_TYPE] = BombType.ToString();
			table[KEY_BOMB_DURATION] = BombDuration;
			return table;
		}
	}

	/// <summary>
	/// The mission a run of the mob has to complete, in the terms of the game's missions: the type
	/// and icon, what it counts and how much of it.
	/// </summary>
	[Serializable]
	public class MissionData
	{
		private const string KEY_MISSION_TYPE = "missionType";
		private const string KEY_MISSION_ICON_TYPE = "missionIconType";
		private const string KEY_MISSION_SINGLE_LIFE = "missionSingleLife";
		private const string KEY_MISSION_SINGLE_EVENT = "missionSingleEvent";
		private const string KEY_MISSION_AVATAR_STATE = "missionAvatarState";
		private const string KEY_MISSION_USING_VEHICLE_ID = "missionUsingVehicleId";
		private const string KEY_MISSION_ITEM_ID = "missionItemId";
		private const string KEY_MISSION_ITEM_TAG = "missionItemTag";
		private const string KEY_MISSION_ITEM_TYPE = "missionItemType";
		private const string KEY_MISSION_NPC_TYPE = "missionNpcType";
		private const string KEY_MISSION_AMOUNT = "missionAmount";
		private const string KEY_MISSION_AMOUNT_PROGRESS = "missionAmountProgress";
		private const string KEY_MISSION_ADRENALINE_MULTIPLIER = "missionAdrenalineMultiplier";

		public MissionType MissionType;
		public MissionIconType MissionIconType;
		public bool MissionSingleLife;
		public bool MissionSingleEvent;
		/// <summary>
		/// The avatar's state the mission counts in, by name; empty for any.
		/// </summary>
		public string MissionAvatarState = string.Empty;
		/// <summary>
		/// The vehicle the mission counts on, by id; empty for any.
		/// </summary>
		public string MissionUsingVehicleId = string.Empty;
		public string MissionItemId = string.Empty;
		public string MissionItemTag = string.Empty;
		public FredMobMissonCoinType MissionItemType;
		public FredMobMissionNpcType MissionNpcType;
		public int MissionAmount;
		/// <summary>
		/// The step in which the mission reports its progress.
		/// </summary>
		public int MissionAmountProgress;
		/// <summary>
		/// The adrenaline level the mission asks for; 0 for none.
		/// </summary>
		public int MissionAdrenalineMultiplier;

		public MissionData()
		{
		}

		public MissionData(Hashtable table)
		{
			MissionType = ReadEnum<MissionType>(table, KEY_MISSION_TYPE, default(MissionType));
			MissionIconType = ReadEnum<MissionIconType>(table, KEY_MISSION_ICON_TYPE, default(MissionIconType));
			MissionSingleLife = ReadBool(table, KEY_MISSION_SINGLE_LIFE, false);
			MissionSingleEvent = ReadBool(table, KEY_MISSION_SINGLE_EVENT, false);
			MissionAvatarState = ReadString(table, KEY_MISSION_AVATAR_STATE, string.Empty);
			MissionUsingVehicleId = ReadString(table, KEY_MISSION_USING_VEHICLE_ID, string.Empty);
			MissionItemId = ReadString(table, KEY_MISSION_ITEM_ID, string.Empty);
			MissionItemTag = ReadString(table, KEY_MISSION_ITEM_TAG, string.Empty);
			MissionItemType = ReadEnum<FredMobMissonCoinType>(table, KEY_MISSION_ITEM_TYPE, FredMobMissonCoinType.NONE);
			MissionNpcType = ReadEnum<FredMobMissionNpcType>(table, KEY_MISSION_NPC_TYPE, FredMobMissionNpcType.NONE);
			MissionAmount = ReadInt(table, KEY_MISSION_AMOUNT, 0);
			MissionAmountProgress = ReadInt(table, KEY_MISSION_AMOUNT_PROGRESS, 0);
			MissionAdrenalineMultiplier = ReadInt(table, KEY_MISSION_ADRENALINE_MULTIPLIER, 0);
		}

		public Hashtable ToHashtable()
		{
			Hashtable table = new Hashtable();
			table[KEY_MISSION_TYPE] = MissionType.ToString();
			table[KEY_MISSION_ICON_TYPE] = MissionIconType.ToString();
			table[KEY_MISSION_SINGLE_LIFE] = MissionSingleLife;
			table[KEY_MISSION_SINGLE_EVENT] = MissionSingleEvent;
			table[KEY_MISSION_AVATAR_STATE] = MissionAvatarState ?? string.Empty;
			table[KEY_MISSION_USING_VEHICLE_ID] = MissionUsingVehicleId ?? string.Empty;
			table[KEY_MISSION_ITEM_ID] = MissionItemId ?? string.Empty;
			table[KEY_MISSION_ITEM_TAG] = MissionItemTag ?? string.Empty;
			table[KEY_MISSION_ITEM_TYPE] = MissionItemType.ToString();
			table[KEY_MISSION_NPC_TYPE] = MissionNpcType.ToString();
			table[KEY_MISSION_AMOUNT] = MissionAmount;
			table[KEY_MISSION_AMOUNT_PROGRESS] = MissionAmountProgress;
			table[KEY_MISSION_ADRENALINE_MULTIPLIER] = MissionAdrenalineMultiplier;
			return table;
		}
	}

	public int ChallengeId;
	public string DefTitle = string.Empty;
	public string DefSubtitle = string.Empty;
	public string DefDescription = string.Empty;
	/// <summary>
	/// The GUI3D skin group and id of the mob's icon; either empty for no icon.
	/// </summary>
	public string IconGroup = string.Empty;
	public string IconId = string.Empty;
	/// <summary>
	/// The mob's start, in Unix seconds (UTC).
	/// </summary>
	public int StartDate;
	public int ChallengeDurationInDays;
	/// <summary>
	/// The qualifying runs (mobs won) the reward needs, and those the player has.
	/// </summary>
	public int QualifObjective;
	public int QualifCurrent;
	public FredMobRewardType RewardType;
	public string RewardItemId = string.Empty;
	public int RewardItemCount;
	public RequirementsData Requirements = new RequirementsData();
	public MissionData Mission = new MissionData();

	public FredMobData()
	{
	}

	public FredMobData(Hashtable table)
	{
		ChallengeId = ReadInt(table, KEY_CHALLENGE_ID, 0);
		DefTitle = ReadString(table, KEY_DEF_TITLE, string.Empty);
		DefSubtitle = ReadString(table, KEY_DEF_SUBTITLE, string.Empty);
		DefDescription = ReadString(table, KEY_DEF_DESCRIPTION, string.Empty);
		IconGroup = ReadString(table, KEY_ICON_GROUP, string.Empty);
		IconId = ReadString(table, KEY_ICON_ID, string.Empty);
		StartDate = ReadInt(table, KEY_START_DATE, 0);
		ChallengeDurationInDays = ReadInt(table, KEY_CHALLENGE_DURATION_IN_DAYS, 0);
		QualifObjective = ReadInt(table, KEY_QUALIF_OBJECTIVE, 0);
		QualifCurrent = ReadInt(table, KEY_QUALIF_CURRENT, 0);

		FredMobRewardData reward = new FredMobRewardData(table);
		RewardType = reward.RewardType;
		RewardItemId = reward.RewardItemId;
		RewardItemCount = reward.RewardItemCount;

		Requirements = new RequirementsData(ReadTable(table, KEY_REQUIREMENTS));
		Mission = new MissionData(ReadTable(table, KEY_MISSION));
	}

	/// <summary>
	/// The mob's end, in Unix seconds (UTC): its start plus its days.
	/// </summary>
	public int EndDate
	{
		get
		{
			long end = StartDate + ChallengeDurationInDays * SECONDS_PER_DAY;
			if (end > int.MaxValue)
			{
				return int.MaxValue;
			}
			if (end < int.MinValue)
			{
				return int.MinValue;
			}
			return (int)end;
		}
	}

	/// <summary>
	/// The time from now to the mob's end; negative once it has ended.
	/// </summary>
	public TimeSpan RemainingTime
	{
		get
		{
			return Epoch.AddSeconds(EndDate) - DateTime.UtcNow;
		}
	}

	public bool Ended
	{
		get
		{
			return RemainingTime.Ticks <= 0;
		}
	}

	public Hashtable ToHashtable()
	{
		Hashtable table = new Hashtable();
		table[KEY_CHALLENGE_ID] = ChallengeId;
		table[KEY_DEF_TITLE] = DefTitle ?? string.Empty;
		table[KEY_DEF_SUBTITLE] = DefSubtitle ?? string.Empty;
		table[KEY_DEF_DESCRIPTION] = DefDescription ?? string.Empty;
		table[KEY_ICON_GROUP] = IconGroup ?? string.Empty;
		table[KEY_ICON_ID] = IconId ?? string.Empty;
		table[KEY_START_DATE] = StartDate;
		table[KEY_CHALLENGE_DURATION_IN_DAYS] = ChallengeDurationInDays;
		table[KEY_QUALIF_OBJECTIVE] = QualifObjective;
		table[KEY_QUALIF_CURRENT] = QualifCurrent;
		table[FredMobRewardData.KEY_REWARD_TYPE] = RewardType.ToString();
		table[FredMobRewardData.KEY_REWARD_ITEM_ID] = RewardItemId ?? string.Empty;
		table[FredMobRewardData.KEY_REWARD_ITEM_COUNT] = RewardItemCount;
		table[KEY_REQUIREMENTS] = (Requirements ?? new RequirementsData()).ToHashtable();
		table[KEY_MISSION] = (Mission ?? new MissionData()).ToHashtable();
		return table;
	}

	#region Readers
	internal static int ReadInt(Hashtable table, string key, int defValue)
	{
		return MiniJSONUtils.GetInt32(table, key, defValue);
	}

	internal static float ReadFloat(Hashtable table, string key, float defValue)
	{
		object value = Read(table, key);
		if (value == null)
		{
			return defValue;
		}

		try
		{
			if (value is string)
			{
				return float.Parse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return defValue;
		}
	}

	internal static bool ReadBool(Hashtable table, string key, bool defValue)
	{
		object value = Read(table, key);
		if (value == null)
		{
			return defValue;
		}
		if (value is bool)
		{
			return (bool)value;
		}

		string text = value as string;
		if (text != null)
		{
			text = text.Trim();
			bool result;
			if (bool.TryParse(text, out result))
			{
				return result;
			}
			if (text == "1")
			{
				return true;
			}
			if (text == "0")
			{
				return false;
			}
			return defValue;
		}

		try
		{
			return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
		}
		catch (Exception)
		{
			return defValue;
		}
	}

	internal static string ReadString(Hashtable table, string key, string defValue)
	{
		return MiniJSONUtils.GetString(table, key, defValue);
	}

	/// <summary>
	/// An enum value given by its name (in any case) or its number; a value the enum doesn't
	/// define gives the default.
	/// </summary>
	internal static T ReadEnum<T>(Hashtable table, string key, T defValue) where T : struct
	{
		object value = Read(table, key);
		if (value == null)
		{
			return defValue;
		}

		object result;
		try
		{
			string text = value as string;
			if (text != null)
			{
				text = text.Trim();
				if (text.Length == 0)
				{
					return defValue;
				}
				result = Enum.Parse(typeof(T), text, true);
			}
			else
			{
				result = Enum.ToObject(typeof(T), Convert.ToInt32(value, CultureInfo.InvariantCulture));
			}
		}
		catch (Exception)
		{
			return defValue;
		}

		return Enum.IsDefined(typeof(T), result) ? (T)result : defValue;
	}

	/// <summary>
	/// A nested object; null when the field is missing or is not an object.
	/// </summary>
	internal static Hashtable ReadTable(Hashtable table, string key)
	{
		return Read(table, key) as Hashtable;
	}

	private static object Read(Hashtable table, string key)
	{
		if (table == null || key == null || !table.ContainsKey(key))
		{
			return null;
		}
		return table[key];
	}
	#endregion
}
