/*
 * The graphics quality the game runs at, and what it allows. The player's choice in the options
 * (ConfigParams.Quality) is read on every question, so a new choice counts from the next one; AUTO
 * leaves the level to the device: ULTRA on a SHIELD, HIGH off mobile and on mobiles with plenty of
 * memory, LOW on small or old ones, STANDARD otherwise.
 *
 * What each level allows: STANDARD and up fog, turning pickups and the standard interface effects;
 * HIGH and up the high quality shaders and lights, and the weather particles; ULTRA real shadows in
 * place of the blob shadow.
 */
using UnityEngine;

public static class QualityManager
{
	const int LOW_MEMORY_MB = 600;
	const int HIGH_MEMORY_MB = 1500;
	const int MIN_SHADER_LEVEL = 20;

	static bool shieldChecked;
	static bool shield;

	static bool qualityKnown;
	static ConfigParams.Quality qualitySetting;
	static Quality quality;

	public static Quality GetQuality()
	{
		ConfigParams.Quality setting = ConfigParams.Instance.GetQualitySettings();
		if (!qualityKnown || setting != qualitySetting)
		{
			qualityKnown = true;
			qualitySetting = setting;
			quality = FromSetting(setting);
		}
		return quality;
	}

	/// <summary>
	/// The interface has two levels: LOW, and STANDARD for every level above it.
	/// </summary>
	public static Quality GetGUIQuality()
	{
		return GetQuality() == Quality.LOW ? Quality.LOW : Quality.STANDARD;
	}

	public static bool IsAtLeastQuality(Quality minimum)
	{
		return GetQuality() >= minimum;
	}

	public static bool HasHighQualityShading()
	{
		return IsAtLeastQuality(Quality.HIGH);
	}

	/// <summary>
	/// Real shadows; without them the characters carry a blob shadow.
	/// </summary>
	public static bool HasShadows()
	{
		return IsAtLeastQuality(Quality.ULTRA);
	}

	public static bool HasFog()
	{
		return IsAtLeastQuality(Quality.STANDARD);
	}

	public static bool HasRotatePickups()
	{
		return IsAtLeastQuality(Quality.STANDARD);
	}

	public static bool HasWeatherParticles()
	{
		return IsAtLeastQuality(Quality.HIGH);
	}

	/// <summary>
	/// True on an NVIDIA SHIELD, which is played with its pad and gets the Tegra items.
	/// </summary>
	public static bool IsSHIELD()
	{
		if (!shieldChecked)
		{
			shieldChecked = true;
			string model = SystemInfo.deviceModel;
			shield = Application.platform == RuntimePlatform.Android && model != null && model.ToUpperInvariant().Contains("SHIELD");
		}
		return shield;
	}

	static Quality FromSetting(ConfigParams.Quality setting)
	{
		switch (setting)
		{
			case ConfigParams.Quality.LOW:
				return Quality.LOW;
			case ConfigParams.Quality.STANDARD:
				return Quality.STANDARD;
			case ConfigParams.Quality.HIGH:
				return Quality.HIGH;
			default:
				return DeviceQuality();
		}
	}

	/// <summary>
	/// The level for AUTO, from what the device is.
	/// </summary>
	static Quality DeviceQuality()
	{
		if (IsSHIELD())
		{
			return Quality.ULTRA;
		}

		if (!Application.isMobilePlatform)
		{
			return Quality.HIGH;
		}

		if (SystemInfo.systemMemorySize < LOW_MEMORY_MB || SystemInfo.graphicsShaderLevel < MIN_SHADER_LEVEL)
		{
			return Quality.LOW;
		}

		if (SystemInfo.systemMemorySize >= HIGH_MEMORY_MB)
		{
			return Quality.HIGH;
		}

		return Quality.STANDARD;
	}
}
