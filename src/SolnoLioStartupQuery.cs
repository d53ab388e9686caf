/*
 * Sends the startup query for this device and passes the result to the caller's callback. Both
 * send methods refresh the username, require the Instance set in Awake, and store the callback in
 * the static cb, so a later call replaces an earlier pending one. The full send leaves out game
 * data when the platform's configured web data store is ICLOUD or GPGS. On iPhone with ICLOUD, the
 * response handler then fills playerGameData from iCloud before it calls cb.
 */
using UnityEngine;
using FredMob;

public class SolnoLioStartupQuery : MonoBehaviour
{
	public static SolnoLioStartupQuery Instance;

	private static GarvaRoStartupQueryRes cb = null;

	private static string username;

	private const string ICLOUD_KEY_DATA = "data";

	// Gives my instance as component of GameObect this script was attached
	void Awake()
	{
		Instance = this;
	}

	public static void SendStartupInfo(FredMobLanguage language, GarvaRoStartupQueryRes startupQueryRes)
	{
		RefreshUsername();

		// RefreshUsername runs before this check, so the username is refreshed even when the call
		// then returns early.
		if (Instance == null)
		{
			Debug.LogError("Instance of SolnoLioStartupQuery is null");
			return;
		}

		cb = startupQueryRes;
		SolnoLioConfig bc = Instance.GetComponent<SolnoLioConfig>() as SolnoLioConfig;

		// Any platform other than iPhone, the editor included, takes the Android configuration.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (bc.webDSIOS == SolnoLioWebDataStoreType.ICLOUD)
			{
				StartupQuery.SendStartupInfoAllButGameData(SystemInfo.deviceUniqueIdentifier, username, language, onStartUpQueryRes);
			}
			else
			{
				StartupQuery.SendStartupInfoAll(SystemInfo.deviceUniqueIdentifier, username, language, onStartUpQueryRes);
			}

		}
		else
		{
			if (bc.webDSAndroid == SolnoLioWebDataStoreType.GPGS)
			{
				StartupQuery.SendStartupInfoAllButGameData(SystemInfo.deviceUniqueIdentifier, username, language, onStartUpQueryRes);
			}
			else
			{
				
				StartupQuery.SendStartupInfoAll(SystemInfo.deviceUniqueIdentifier, username, language, onStartUpQueryRes);
			}
		}
	}

	public static void SendStartupInfoFredMobsOnly(FredMobLanguage language, GarvaRoStartupQueryRes startupQueryRes)
	{
		RefreshUsername();
		if (Instance == null)
		{
			Debug.LogError("Instance of SolnoLioStartupQuery is null");
			return;
		}

		cb = startupQueryRes;
		
		StartupQuery.SendStartupInfoFredMobsOnly(SystemInfo.deviceUniqueIdentifier, username, language, onStartUpQueryResFredMobsOnly);
	}

	private static void RefreshUsername()
	{
		username = AndroidMarketAccount.GetUserName();
	}

	private static void onStartUpQueryRes(bool res, StartupInfo info)
	{
		SolnoLioConfig bc = Instance.GetComponent<SolnoLioConfig>() as SolnoLioConfig;

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (bc.webDSIOS == SolnoLioWebDataStoreType.ICLOUD)
			{
				// A null info skips the iCloud read, but cb is still called with it.
				if (info != null)
				{
					iCloudBinding.synchronize();
					info.playerGameData = iCloudBinding.stringForKey(ICLOUD_KEY_DATA);
				}
			}
		}

		if (cb != null)
		{
			cb(res, info);
		}
	}

	private static void onStartUpQueryResFredMobsOnly(bool res, StartupInfo info)
	{
		if (cb != null)
		{
			cb(res, info);
		}
	}
}
