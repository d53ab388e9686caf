/*
 * Fetches startup data from a server when the cached copy is at least a calendar day old, and
 * keeps the data in static state. The JSON is cached in PlayerPrefs after passing through
 * XOREncryption and StringUtil. SendStartupInfo first loads the cached copy, then either queries
 * the server or reports the cache right away. A successful reply is stored, syncs player game data
 * and sets the daily offer. While the component runs, it polls every frame and, once nextMobDate
 * has passed, requests only the mob data, waiting one second after each reply before asking again.
 */
using UnityEngine;
using System;

public class StartupInfoManager : MonoBehaviour
{
	public delegate void StartupCallback(bool res);

	private const string key = "YOUR_STARTUP_INFO_KEY";
	public static bool TEST_QUERY_ALWAYS = false;

	static StartupCallback callback;
	static StartupInfo startupInfo;
	static bool startupInfoAvailable = false;
	/// <summary>
	/// Holds the date of the last successful fetch, which LoadLocal reads back from PlayerPrefs.
	/// MinValue means no date was stored or it could not be parsed, and then the day check always
	/// passes.
	/// </summary>
	static DateTime lastUpdateDate = DateTime.MinValue;
	static float startupInfoQueryCooldown=0f;

	public static bool IsStartupInfoAvailable()
	{
		return startupInfoAvailable;
	}

	public static StartupInfo StartupInfo
	{
		get
		{
			return startupInfo;
		}
	}

	public static void SendStartupInfo(StartupCallback cb)
	{
		LoadLocal();

		startupInfoAvailable = false;
		callback = cb;

		// Queries only when the network is reachable and the dates are at least one whole day
		// apart. Example: last update yesterday at 23:00, now 00:10; both truncate to midnight,
		// giving 1 day, so it queries. Otherwise the cached data is reported, with false passed to
		// the callback.
		if(Application.internetReachability!=NetworkReachability.NotReachable &&
		   ( TEST_QUERY_ALWAYS || Mathf.Abs( (float) (DateTime.Now.Date-lastUpdateDate.Date).TotalDays) >=1) )
		{
			SolnoLioStartupQuery.SendStartupInfo(FredMobLanguage.DEFAULT, new GarvaRoStartupQueryRes(OnStartupInfo) );
		}
		else
		{
			startupInfoAvailable = true;
			if (callback != null)
			{
				callback.Invoke(false);
			}
		}
	}

	private static void OnStartupInfo(bool res, StartupInfo info)
	{
		if(res)
		{
			SetStartupInfo(info,true);
			SaveLocal( info );
			
			startupInfoAvailable = true;
		}
		else
		{
			// On failure, data counts as available only if startupInfo already holds something,
			// such as the cached copy LoadLocal just set.
			startupInfoAvailable = startupInfo != null;
		}

        if (callback != null)
        {
            callback.Invoke(res);
        }
	}


	/// <summary>
	/// sync is true only for server replies, so cached copies loaded by LoadLocal never push
	/// playerGameData into PlayerAccount.GameData.
	/// </summary>
	private static void SetStartupInfo( StartupInfo info, bool sync )
	{
		startupInfo = info;

		// sync player data
		if( sync && info != null && info.playerGameData != null && info.playerGameData != string.Empty )
		{
			// si no es -1 (valor por defecto) lo ponemos antes de sincronizar
			if( info.priceMultiplier != -1f)
			{
    			PlayerAccount.GameData.Percent = info.priceMultiplier;
				PlayerAccount.GameData.Save();
			}
			
			PlayerAccount.GameData.Sync( info.playerGameData );
		}
	
		// Set Daily Price Offer
		if( info.dailyOffer != null )
			MonoBehaviorSingletonCreate<SalesManager>.Instance.SetDailyOffer( info.dailyOffer );	
	}


	private static bool LoadLocal()
	{
		string playerUpdateDate = PlayerPrefsWrapper.GetString("StartupInfoUpdateDate", string.Empty);
		
		if( playerUpdateDate != string.Empty )
		{
			if(!DateTime.TryParse(playerUpdateDate, out lastUpdateDate))
				lastUpdateDate = DateTime.MinValue;
		}
		else
		{
			lastUpdateDate = DateTime.MinValue;
		}

		string json = GetStartupInfoString();

		if(!string.IsNullOrEmpty(json))
		{
			StartupInfo startupLocalInfo = new StartupInfo(json);
			SetStartupInfo(startupLocalInfo, false );
			return true;
		}
		return false;
	}

	private static void SaveLocal(StartupInfo info)
	{
		// Stores the date, truncated to midnight, as text for LoadLocal to parse back. This runs
		// only after a full or mob-only reply succeeds, so failed queries are retried on the next
		// call.
		PlayerPrefsWrapper.SetString("StartupInfoUpdateDate", DateTime.Now.Date.ToString() );
		SaveStartupInfoString( info.json );
	}


	/// <summary>
	/// Reverses SaveStartupInfoString: Base64 text to bytes, XOREncryption.Decrypt with the same
	/// key, then ASCII. Returns null when nothing is stored.
	/// </summary>
	private static string GetStartupInfoString()
	{
		string encodedString = PlayerPrefsWrapper.GetString("StartupInfo", string.Empty);
		if(encodedString != string.Empty)
		{
			byte[] encRaw = StringUtil.DecodeFrom64ToByteArray(encodedString);
			byte[] raw = XOREncryption.Decrypt(encRaw,key);
			string json = System.Text.Encoding.ASCII.GetString(raw);
			return json;
		}
		return null;
	}

	private static void SaveStartupInfoString(string startupInfoStr)
	{
		byte[] raw = System.Text.Encoding.ASCII.GetBytes(startupInfoStr);
		byte[] encRaw = XOREncryption.Encrypt(raw,key);
		string encodedString = StringUtil.EncodeTo64(encRaw);
		PlayerPrefsWrapper.SetString("StartupInfo", encodedString);

	}

	/// <summary>
	/// Lets startupInfo rewrite the cached JSON and stores the result; a null or empty result
	/// leaves the cache unchanged. startupInfo must already be set.
	/// </summary>
	public static void CompleteCurrentMob()
	{
		string currentJson = GetStartupInfoString();

		string updatedJson=startupInfo.CompleteCurrentMobAndUpdateJson(currentJson);
		
		if(!string.IsNullOrEmpty(updatedJson))
		{
			SaveStartupInfoString(updatedJson);
		}
	}

	// Safe to call update on it, is updated only once, when
	// the app gets resumed
	bool updateMobQueryInProgress=false;
	/// <summary>
	/// Reset on each resume or focus gain so that UpdateAvailableMobs may run its mob query once
	/// more; set once a mob reply succeeds.
	/// </summary>
	bool updateMobQueryDone=false;
	public void OnApplicationFocus(bool focus)
	{
		if(focus==true)
		{
			updateMobQueryDone=false;
		}
	}
	
	void OnApplicationPause(bool paused)
	{
		if(paused==false)
		{
			updateMobQueryDone=false;
		}
	}

	void Start()
	{
		SendStartupInfo(null);
	}

	public void Update()
	{
		UpdateAvailableMobs();
	}


	public static void UpdateCurrentMobProgress(int amount)
	{
		string currentJson=GetStartupInfoString();
		string updatedJson=startupInfo.UpdateCurrentMobProgressAndUpdateJson(amount,currentJson);
		if(!string.IsNullOrEmpty(updatedJson))
		{
			SaveStartupInfoString(updatedJson);
		}
	}
	
	void UpdateAvailableMobs()
	{
		startupInfoQueryCooldown-=Time.deltaTime;

		// Every condition must hold: no token or mob request pending, data available with a set
		// nextMobDate now in the past (UTC), cooldown expired, and no query done or in flight
		// since the last resume.
		if(CmdGetToken.IsWaiting()==false)
			if(FredMobManager.IsWaiting()==false)
				if(startupInfoAvailable)
					if(startupInfo!=null)
						if(startupInfo.nextMobDate!=DateTime.MinValue)
							if(DateTime.UtcNow >startupInfo.nextMobDate )
								if( startupInfoQueryCooldown<0f)
									if(updateMobQueryDone==false)
										if(updateMobQueryInProgress==false)
										{
											updateMobQueryInProgress=true;
											SolnoLioStartupQuery.SendStartupInfoFredMobsOnly(FredMobLanguage.DEFAULT
											                                              ,new GarvaRoStartupQueryRes(OnStartupInfoFredMobsOnly) );
										}

	}

	void OnStartupInfoFredMobsOnly(bool res, StartupInfo info)
		{
		Debug.Log("Respuesta del server");
		startupInfoQueryCooldown=1.0f; // Do not query it again until one second has passed
		updateMobQueryInProgress=false;
		// On success, only nextMobDate and, if present, mobCurrent are merged into startupInfo
		// before it is re-cached, which also stamps today's date. On failure, updateMobQueryDone
		// stays false, so a new query goes out after the cooldown.
		if(res)
			{
				updateMobQueryDone=true;
				startupInfo.nextMobDate=info.nextMobDate;
				if(info.mobCurrent!=null)
					startupInfo.mobCurrent=info.mobCurrent;
				SaveLocal(startupInfo);
			}
		}
}
