/*
 * What the backend tells the game when it starts: the player's saved game data, the price
 * multiplier of the shop, the daily offer, whether interstitials are shown, how often the
 * leaderboards are asked for and when they are reset, and the mobs: the current one and when the
 * next one starts. It is read from the JSON object of the startup query's answer (or the copy the
 * game keeps on the device):
 *
 *   "playerGameData" (text), "priceMultiplier" (number, -1 for none), "dailyOffer" (object or
 *   text), "interstitialsEnabled" (bool), "lbQueryIntervalInMinutes" (number),
 *   "leaderboardsResetDate" and "nextMobDate" (Unix seconds, UTC; 0 for none), "mobCurrent"
 *   (a FredMobData object, or null).
 *
 * json gives the info back as JSON text to keep on the device: every field it was read with, the
 * values as they are now, except the player's game data, which the GameData keeps. The
 * ...AndUpdateJson methods change the current mob's progress and write it into the kept text.
 */
using System;
using System.Collections;

public class StartupInfo
{
	private const string KEY_PLAYER_GAME_DATA = "playerGameData";
	private const string KEY_PRICE_MULTIPLIER = "priceMultiplier";
	private const string KEY_DAILY_OFFER = "dailyOffer";
	private const string KEY_INTERSTITIALS_ENABLED = "interstitialsEnabled";
	private const string KEY_LB_QUERY_INTERVAL_IN_MINUTES = "lbQueryIntervalInMinutes";
	private const string KEY_LEADERBOARDS_RESET_DATE = "leaderboardsResetDate";
	private const string KEY_NEXT_MOB_DATE = "nextMobDate";
	private const string KEY_MOB_CURRENT = "mobCurrent";
	private const string KEY_CHALLENGE_ID = "challengeId";

	private const float NO_PRICE_MULTIPLIER = -1.0f;
	private const int DEFAULT_LB_QUERY_INTERVAL_IN_MINUTES = 5;

	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// The player's saved game data as the backend keeps it; null or empty for none.
	/// </summary>
	public string playerGameData;
	/// <summary>
	/// The shop's price multiplier; -1 when the backend gives none.
	/// </summary>
	public float priceMultiplier = NO_PRICE_MULTIPLIER;
	public DailyOfferInfo dailyOffer;
	public bool interstitialsEnabled;
	public int lbQueryIntervalInMinutes = DEFAULT_LB_QUERY_INTERVAL_IN_MINUTES;
	/// <summary>
	/// When the next mob starts (UTC); DateTime.MinValue when none is announced.
	/// </summary>
	public DateTime nextMobDate = DateTime.MinValue;
	/// <summary>
	/// The mob running now; null for none.
	/// </summary>
	public FredMobData mobCurrent;

	private DateTime leaderboardsResetDate = DateTime.MinValue;

	/// <summary>
	/// The fields as they were read, so that json keeps those this class doesn't know.
	/// </summary>
	private Hashtable table;

	public StartupInfo(string json) : this(MiniJSON.jsonDecode(json) as Hashtable)
	{
	}

	public StartupInfo(Hashtable table)
	{
		this.table = table ?? new Hashtable();

		playerGameData = FredMobData.ReadString(this.table, KEY_PLAYER_GAME_DATA, null);
		priceMultiplier = FredMobData.ReadFloat(this.table, KEY_PRICE_MULTIPLIER, NO_PRICE_MULTIPLIER);
		interstitialsEnabled = FredMobData.ReadBool(this.table, KEY_INTERSTITIALS_ENABLED, false);
		lbQueryIntervalInMinutes = FredMobData.ReadInt(this.table, KEY_LB_QUERY_INTERVAL_IN_MINUTES, DEFAULT_LB_QUERY_INTERVAL_IN_MINUTES);
		leaderboardsResetDate = ToDate(FredMobData.ReadInt(this.table, KEY_LEADERBOARDS_RESET_DATE, 0));
		nextMobDate = ToDate(FredMobData.ReadInt(this.table, KEY_NEXT_MOB_DATE, 0));

		Hashtable mob = FredMobData.ReadTable(this.table, KEY_MOB_CURRENT);
		mobCurrent = mob != null ? new FredMobData(mob) : null;

		object offer = this.table.ContainsKey(KEY_DAILY_OFFER) ? this.table[KEY_DAILY_OFFER] : null;
		if (offer is Hashtable)
		{
			dailyOffer = new DailyOfferInfo(MiniJSON.jsonEncode(offer));
		}
		else if (offer is string && ((string)offer).Length > 0)
		{
			dailyOffer = new DailyOfferInfo((string)offer);
		}
	}

	/// <summary>
	/// The time left until the leaderboards are reset (zero once it has passed);
	/// TimeSpan.MinValue when the backend gives no date.
	/// </summary>
	public TimeSpan timeLeftToResetLeaderboards
	{
		get
		{
			if (leaderboardsResetDate == DateTime.MinValue)
			{
				return TimeSpan.MinValue;
			}

			TimeSpan left = leaderboardsResetDate - DateTime.UtcNow;
			return left.Ticks > 0 ? left : TimeSpan.Zero;
		}
	}

	/// <summary>
	/// The info as JSON text to keep on the device, without the player's game data.
	/// </summary>
	public string json
	{
		get
		{
			return MiniJSON.jsonEncode(ToHashtable());
		}
	}

	/// <summary>
	/// Counts a qualifying run of the current mob and gives currentJson (the kept text) with the
	/// new count; null when there is no current mob.
	/// </summary>
	public string CompleteCurrentMobAndUpdateJson(string currentJson)
	{
		if (mobCurrent == null)
		{
			return null;
		}

		mobCurrent.QualifCurrent++;
		return WriteCurrentMobProgress(currentJson);
	}

	/// <summary>
	/// Sets the qualifying runs of the current mob to amount and gives currentJson (the kept text)
	/// with it; null when there is no current mob.
	/// </summary>
	public string UpdateCurrentMobProgressAndUpdateJson(int amount, string currentJson)
	{
		if (mobCurrent == null)
		{
			return null;
		}

		mobCurrent.QualifCurrent = amount;
		return WriteCurrentMobProgress(currentJson);
	}

	/// <summary>
	/// Writes the current mob's progress into the kept text. Without a readable kept text, the
	/// info as it is now is kept; a kept text of another mob (or none) takes the current one whole.
	/// </summary>
	private string WriteCurrentMobProgress(string currentJson)
	{
		Hashtable stored = string.IsNullOrEmpty(currentJson) ? null : MiniJSON.jsonDecode(currentJson) as Hashtable;
		if (stored == null)
		{
			return json;
		}

		Hashtable storedMob = FredMobData.ReadTable(stored, KEY_MOB_CURRENT);
		if (storedMob != null && FredMobData.ReadInt(storedMob, KEY_CHALLENGE_ID, 0) == mobCurrent.ChallengeId)
		{
			storedMob[FredMobData.KEY_QUALIF_CURRENT] = mobCurrent.QualifCurrent;
		}
		else
		{
			stored[KEY_MOB_CURRENT] = mobCurrent.ToHashtable();
		}

		return MiniJSON.jsonEncode(stored);
	}

	private Hashtable ToHashtable()
	{
		Hashtable result = new Hashtable(table);
		result.Remove(KEY_PLAYER_GAME_DATA);

		result[KEY_PRICE_MULTIPLIER] = priceMultiplier;
		result[KEY_INTERSTITIALS_ENABLED] = interstitialsEnabled;
		result[KEY_LB_QUERY_INTERVAL_IN_MINUTES] = lbQueryIntervalInMinutes;
		result[KEY_LEADERBOARDS_RESET_DATE] = ToUnix(leaderboardsResetDate);
		result[KEY_NEXT_MOB_DATE] = ToUnix(nextMobDate);
		if (mobCurrent != null)
		{
			result[KEY_MOB_CURRENT] = mobCurrent.ToHashtable();
		}
		else
		{
			result.Remove(KEY_MOB_CURRENT);
		}
		return result;
	}

	private static DateTime ToDate(int seconds)
	{
		return seconds > 0 ? Epoch.AddSeconds(seconds) : DateTime.MinValue;
	}

	private static int ToUnix(DateTime date)
	{
		return date == DateTime.MinValue ? 0 : DateUtil.ConvertToInt32(date);
	}
}
