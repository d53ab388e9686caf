/*
 * The player's settings and the counters the game keeps about him, stored in player prefs. The one
 * shared instance is the game's FF_ConfigParams, made on first use and loaded right away. Counters
 * and one-shot flags are written to the prefs as soon as they change; the settings the menus
 * change directly (useCloud, useGameCenter, useIpodMusic, locale) are written by SaveSettings.
 * Every start of the application is one session, counted by the first LoadSettings. Dates are kept
 * as day numbers in strings, and the day counts are worked out against today's date on load.
 */
using System;
using System.Globalization;
using UnityEngine;

public class ConfigParams
{
	/// <summary>
	/// The quality level the player picked in the options. AUTO leaves the choice to the device.
	/// </summary>
	public enum Quality
	{
		AUTO,
		LOW,
		STANDARD,
		HIGH
	}

	/// <summary>
	/// Set to true for the build published on Kongregate, where the game is not rated.
	/// </summary>
	public const bool KONGREGATE_BUILD = false;

	const string KEY_PLAYS_COUNT = "PlaysCount";
	const string KEY_DEATHS_COUNT = "DeathsCount";
	const string KEY_SESSIONS_COUNT = "SessionsCount";
	const string KEY_FIRST_START_DATE = "FirstStartDate";
	const string KEY_RATE_ASKED = "RateAsked";
	const string KEY_RATE_NEVER_ASK = "RateNeverAsk";
	const string KEY_RATED = "Rated";
	const string KEY_LAST_RATE_QUESTION_DATE = "LastRateQuestionDate";
	const string KEY_USE_CLOUD = "UseCloud";
	const string KEY_USE_GAME_CENTER = "UseGameCenter";
	const string KEY_USE_IPOD_MUSIC = "UseIpodMusic";
	const string KEY_LOCALE = "Locale";
	const string KEY_CONSECUTIVE_DAYS = "ConsecutiveDays";
	const string KEY_GRIMMY_SHOWN = "GrimmyShowAtLeastOnce";
	const string KEY_QUALITY = "QualitySettings";

	const string DEFAULT_LOCALE = "en";

	static FF_ConfigParams instance;
	/// <summary>
	/// Only the first LoadSettings of a run of the application counts a session.
	/// </summary>
	static bool sessionCounted;

	public static FF_ConfigParams Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new FF_ConfigParams();
				instance.LoadSettings();
			}
			return instance;
		}
	}

	public static bool IsKongregate()
	{
		return KONGREGATE_BUILD && Application.isWebPlayer;
	}

	// Settings changed by the menus and written by SaveSettings.
	public bool useCloud;
	public bool useGameCenter = true;
	public bool useIpodMusic;
	public string locale = DEFAULT_LOCALE;

	// Read-only for everyone else: loaded, counted and written here.
	public int sessionsCount;
	public int daysFromFirstStart;
	public bool rateAsked;
	/// <summary>
	/// Days since the rate question was last asked; -1 while it was never asked.
	/// </summary>
	public int daysFromLastRateQuestion = -1;
	public bool grimmyShowAtLeastOnce;

	int playsCount;
	int deathsCount;
	int consecutiveDays;
	bool rated;
	bool neverAskForRate;
	int firstStartDay;
	int lastRateQuestionDay = -1;
	Quality quality = Quality.AUTO;

	public int PlaysCount
	{
		get { return playsCount; }
	}

	public int ConsecutiveDays
	{
		get
		{
			return consecutiveDays;
		}
		set
		{
			consecutiveDays = value;
			PlayerPrefsWrapper.SetInt(KEY_CONSECUTIVE_DAYS, consecutiveDays);
		}
	}

	public void IncrementPlaysCount()
	{
		playsCount++;
		PlayerPrefsWrapper.SetInt(KEY_PLAYS_COUNT, playsCount);
	}

	public void IncrementDeathsCount()
	{
		deathsCount++;
		PlayerPrefsWrapper.SetInt(KEY_DEATHS_COUNT, deathsCount);
	}

	#region Rate us
	/// <summary>
	/// False once the player rated the game or asked never to be asked again.
	/// </summary>
	public bool CanAskForRate()
	{
		return !rated && !neverAskForRate;
	}

	public void RateGame()
	{
		rated = true;
		MarkRateQuestionAsked();
		PlayerPrefsWrapper.SetInt(KEY_RATED, 1);
	}

	public void NeverAskForRate()
	{
		neverAskForRate = true;
		MarkRateQuestionAsked();
		PlayerPrefsWrapper.SetInt(KEY_RATE_NEVER_ASK, 1);
	}

	/// <summary>
	/// The player put the question off: it is asked again after some days.
	/// </summary>
	public void RateQuestionAsked()
	{
		MarkRateQuestionAsked();
	}

	void MarkRateQuestionAsked()
	{
		rateAsked = true;
		lastRateQuestionDay = Today();
		daysFromLastRateQuestion = 0;
		PlayerPrefsWrapper.SetInt(KEY_RATE_ASKED, 1);
		PlayerPrefsWrapper.SetString(KEY_LAST_RATE_QUESTION_DATE, DayToString(lastRateQuestionDay));
	}
	#endregion

	public void SetGrimmyShowAtLeastOnce()
	{
		grimmyShowAtLeastOnce = true;
		PlayerPrefsWrapper.SetInt(KEY_GRIMMY_SHOWN, 1);
	}

	public Quality GetQualitySettings()
	{
		return quality;
	}

	public void SetQualitySettings(Quality quality)
	{
		this.quality = quality;
		PlayerPrefsWrapper.SetInt(KEY_QUALITY, (int)quality);
	}

	/// <summary>
	/// Starts the progress over: the counters, the rate-us state and the one-shot flags go back to
	/// those of a first start, which is the current session. The settings stay and everything is
	/// written again, since the caller has just emptied the player prefs.
	/// </summary>
	public void ResetProgress()
	{
		playsCount = 0;
		deathsCount = 0;
		sessionsCount = 1;
		consecutiveDays = 0;
		firstStartDay = Today();
		daysFromFirstStart = 0;
		rateAsked = false;
		rated = false;
		neverAskForRate = false;
		lastRateQuestionDay = -1;
		daysFromLastRateQuestion = -1;
		grimmyShowAtLeastOnce = false;

		SaveSettings();
	}

	public virtual void LoadSettings()
	{
		useCloud = PlayerPrefsWrapper.GetInt(KEY_USE_CLOUD, 0) == 1;
		useGameCenter = PlayerPrefsWrapper.GetInt(KEY_USE_GAME_CENTER, 1) == 1;
		useIpodMusic = PlayerPrefsWrapper.GetInt(KEY_USE_IPOD_MUSIC, 0) == 1;
		locale = PlayerPrefsWrapper.GetString(KEY_LOCALE, DEFAULT_LOCALE);
		quality = (Quality)PlayerPrefsWrapper.GetInt(KEY_QUALITY, (int)Quality.AUTO);

		playsCount = PlayerPrefsWrapper.GetInt(KEY_PLAYS_COUNT, 0);
		deathsCount = PlayerPrefsWrapper.GetInt(KEY_DEATHS_COUNT, 0);
		consecutiveDays = PlayerPrefsWrapper.GetInt(KEY_CONSECUTIVE_DAYS, 0);
		grimmyShowAtLeastOnce = PlayerPrefsWrapper.GetInt(KEY_GRIMMY_SHOWN, 0) == 1;

		sessionsCount = PlayerPrefsWrapper.GetInt(KEY_SESSIONS_COUNT, 0);
		if (!sessionCounted)
		{
			sessionCounted = true;
			sessionsCount++;
			PlayerPrefsWrapper.SetInt(KEY_SESSIONS_COUNT, sessionsCount);
		}

		int today = Today();
		firstStartDay = StringToDay(PlayerPrefsWrapper.GetString(KEY_FIRST_START_DATE, string.Empty));
		if (firstStartDay < 0)
		{
			firstStartDay = today;
			PlayerPrefsWrapper.SetString(KEY_FIRST_START_DATE, DayToString(firstStartDay));
		}
		daysFromFirstStart = Mathf.Max(0, today - firstStartDay);

		rateAsked = PlayerPrefsWrapper.GetInt(KEY_RATE_ASKED, 0) == 1;
		rated = PlayerPrefsWrapper.GetInt(KEY_RATED, 0) == 1;
		neverAskForRate = PlayerPrefsWrapper.GetInt(KEY_RATE_NEVER_ASK, 0) == 1;
		lastRateQuestionDay = StringToDay(PlayerPrefsWrapper.GetString(KEY_LAST_RATE_QUESTION_DATE, string.Empty));
		daysFromLastRateQuestion = lastRateQuestionDay < 0 ? -1 : Mathf.Max(0, today - lastRateQuestionDay);
	}

	public virtual void SaveSettings()
	{
		PlayerPrefsWrapper.SetInt(KEY_USE_CLOUD, useCloud ? 1 : 0);
		PlayerPrefsWrapper.SetInt(KEY_USE_GAME_CENTER, useGameCenter ? 1 : 0);
		PlayerPrefsWrapper.SetInt(KEY_USE_IPOD_MUSIC, useIpodMusic ? 1 : 0);
		PlayerPrefsWrapper.SetString(KEY_LOCALE, locale);
		PlayerPrefsWrapper.SetInt(KEY_QUALITY, (int)quality);

		PlayerPrefsWrapper.SetInt(KEY_PLAYS_COUNT, playsCount);
		PlayerPrefsWrapper.SetInt(KEY_DEATHS_COUNT, deathsCount);
		PlayerPrefsWrapper.SetInt(KEY_SESSIONS_COUNT, sessionsCount);
		PlayerPrefsWrapper.SetInt(KEY_CONSECUTIVE_DAYS, consecutiveDays);
		PlayerPrefsWrapper.SetInt(KEY_GRIMMY_SHOWN, grimmyShowAtLeastOnce ? 1 : 0);
		PlayerPrefsWrapper.SetString(KEY_FIRST_START_DATE, DayToString(firstStartDay));

		PlayerPrefsWrapper.SetInt(KEY_RATE_ASKED, rateAsked ? 1 : 0);
		PlayerPrefsWrapper.SetInt(KEY_RATED, rated ? 1 : 0);
		PlayerPrefsWrapper.SetInt(KEY_RATE_NEVER_ASK, neverAskForRate ? 1 : 0);
		if (lastRateQuestionDay >= 0)
		{
			PlayerPrefsWrapper.SetString(KEY_LAST_RATE_QUESTION_DATE, DayToString(lastRateQuestionDay));
		}
		else
		{
			PlayerPrefsWrapper.DeleteKey(KEY_LAST_RATE_QUESTION_DATE);
		}

		PlayerPrefsWrapper.Save();
	}

	#region Dates
	/// <summary>
	/// Today's local date as a number of days since 1 January 0001.
	/// </summary>
	static int Today()
	{
		return (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay);
	}

	static string DayToString(int day)
	{
		return day.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// -1 for a missing or unreadable value.
	/// </summary>
	static int StringToDay(string value)
	{
		int day;
		if (string.IsNullOrEmpty(value) || !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out day) || day < 0)
		{
			return -1;
		}
		return day;
	}
	#endregion
}
