using UnityEngine;

/// <summary>
/// Garvaro info. A simple class that stores the server url according the platform the game is running
/// </summary>
public class GarvaRoInfo : MonoBehaviour
{
	/// <summary>
	/// Backend selector enum.
	/// </summary>
	public enum BackendSelector
	{
		UseiOS			= 0,
		UseAndroid		= 1
	};

	/// <summary>
	/// Backend selector to use when Unity run from editor.
	/// </summary>
	public BackendSelector beSelector = BackendSelector.UseiOS;

	/// <summary>
	/// Version.
	/// </summary>
	public const int VERSION = 1;

	/// <summary>
	/// Error that occurs on server won't be translatable (not yet).
	/// Translatable error begins with RESERR_BEGIN tag.
	/// </summary>
	public const string RESERR_BEGIN = "[err]";

	/// <summary>
	/// Translatable error must terminates with this tag.
	/// </summary>
	public const string RESERR_END = "[/err]";

	/// <summary>
	/// Show the debug messages.
	/// </summary>
	public bool showDebugMessages;

	/// <summary>
	/// Use sand box environment.
	/// </summary>
	public bool useSandboxEnv;

	/// <summary>
	/// Use server date.
	/// </summary>
	[HideInInspector]
	public bool useServerDate;

	/// <summary>
	/// Use receipt validator.
	/// </summary>
	[HideInInspector]
	public bool useReceiptValidator;

	/// <summary>
	/// Use web data store.
	/// </summary>
	[HideInInspector]
	public bool useWebDataStore;

	/// <summary>
	/// Use cheat server.
	/// </summary>
	[HideInInspector]
	public bool useCheatServer;

	/// <summary>
	/// Use daily offer's service.
	/// </summary>
	[HideInInspector]
	public bool useDailyOffer;

	/// <summary>
	/// Use leaderboards.
	/// </summary>
	[HideInInspector]
	public bool useLeaderboards;

	/// <summary>
	/// Use profile.
	/// </summary>
	[HideInInspector]
	public bool usePlayerInfo;

	/// <summary>
	/// Use fred mob.
	/// </summary>
	[HideInInspector]
	public bool useFredMob;

	/// <summary>
	/// Use startup query.
	/// </summary>
	[HideInInspector]
	public bool useStartupQuery;


	/// <summary>
	/// My instance (singleton pattern).
	/// </summary>
	public static GarvaRoInfo Instance;
	
	/// <summary>
	/// The connection's timeout.
	/// </summary>
	public float timeout = 10; // 10 seconds of timeout
	
	/// <summary>
	/// Black lords' backend address to be used when running on iOS. Include http:// please
	/// </summary>
	public string backendAddressiOS = "http://backend.example/service";
	
	/// <summary>
	/// Black lords' backend address to be used when running on Android. Include http:// please.
	/// </summary>
	public string backendAddressAndroid = "http://backend.example/service";
	
	/// <summary>
	/// Black lords' address to be used when sandbox version is in use.
	/// </summary>
	public string backendAddressSandbox = "http://127.0.0.1:8888/service";
	
	/// <summary>
	/// Unity component event handler. Initialize instance.
	/// </summary>
	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(this);
	}
	
	/// <summary>
	/// Get the URL this instance should use based on the running environment.
	/// </summary>
	/// <returns>
	/// The URL.
	/// </returns>
	public string GetURL()
	{
		if (Application.isEditor)
		{
			if (beSelector == BackendSelector.UseiOS)
			{
				return useSandboxEnv ? backendAddressSandbox : backendAddressiOS;
			}
			else
			{
				return useSandboxEnv ? backendAddressSandbox : backendAddressAndroid;
			}
		}
		else
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return useSandboxEnv ? backendAddressSandbox : backendAddressiOS;
			}
			return useSandboxEnv ? backendAddressSandbox : backendAddressAndroid;
		}
	}
}
