/*
 * Persistent MonoBehaviour that picks a cloud save backend for the current platform and exposes it
 * through static read, write, remove and status methods. Awake reads SolnoLioConfig from the same
 * GameObject, maps the platform to a SolnoLioWebDataStoreType, builds the iDataStore through
 * SolnoLioDataStoreFactory and caches the player's username. The static methods depend on that
 * Awake having run. Unity lifecycle calls are forwarded to the backend, which needs Update for its
 * timing and polling. Writes are throttled to one per five minutes unless forced.
 */
using System.IO;
using System;
using UnityEngine;

public class SolnoLioDataStore : MonoBehaviour 
{
	public static SolnoLioDataStore Instance;

    private SolnoLioWebDataStoreType webDataStoreType;
    /// <summary>
    /// Static so the static methods can use it. It stays null when the platform maps to NONE or to
    /// an unhandled type, and every static method checks for that first.
    /// </summary>
    private static iDataStore dataStore;
	
	private static int bytesWritten;
	/// <summary>
	/// Time of the last accepted write. It starts at DateTime.MinValue so the first write is never
	/// throttled.
	/// </summary>
	private static DateTime writeTimestamp;

    private OnNewDataArrivedFromDataStore onNewDataArrived;

    private static string username;

	private bool isEnabled = true;
	
	// Use this for initialization
	void Awake() 
	{
		Instance = this;
		DontDestroyOnLoad(this);
		
		// A SolnoLioConfig component must be on this GameObject. The editor is checked first, so
		// play mode always uses webDSEditor.
		SolnoLioConfig config = GetComponent<SolnoLioConfig>();

        if (Application.isEditor)
        {
            webDataStoreType = config.webDSEditor;
        }
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
			webDataStoreType = config.webDSIOS;
		else if(Application.platform == RuntimePlatform.Android)
			webDataStoreType = config.webDSAndroid;
		else
			webDataStoreType = SolnoLioWebDataStoreType.NONE;

		if(webDataStoreType == SolnoLioWebDataStoreType.NONE)
		{
			Debug.Log("[SolnoLio] SolnoLioDataStore it is disabled");
			isEnabled = false;
		}

		
		dataStore = SolnoLioDataStoreFactory.Create(webDataStoreType);
		
		if(dataStore != null)
		{
			dataStore.SetTestUserName(config.editorTestPlayerName);

			// Only the iCloud backend can push new data. Its notifications go to
			// onNewDataArrivedFromBackend and from there to the listener set with
			// SetNewDataArrivedFromBackendCallback.
			if(dataStore is iCloudDataStore)
			{
				(dataStore as iCloudDataStore).SetNewDataArrivedFromDataStoreCallback(onNewDataArrivedFromBackend);
			}
		}
		
		writeTimestamp = DateTime.MinValue;
		bytesWritten = 0;

        if (Application.isEditor)
        {
            username = config.editorTestPlayerName;
			Debug.LogWarning (string.Format("SolnoLioDataStore. Using username: {0} for WebDataStore", username));
        }
        else
        {
            // Outside the editor the name comes from the Android account, and RefreshUsername
            // reloads it before each request.
            username = AndroidMarketAccount.GetUserName();
			Debug.LogWarning (string.Format("SolnoLioDataStore. Using username: {0} for WebDataStore", username));
        }
	}

    /// <summary>
    /// Editor runs keep the configured test name for the whole session.
    /// </summary>
    private static void RefreshUsername()
    {
        if (Application.isEditor)
            return;
        username = AndroidMarketAccount.GetUserName();
    }

    void OnEnable()
    {
        if (dataStore != null)
            dataStore.OnEnable();
    }

    void OnDisable()
    {
        if (dataStore != null)
            dataStore.OnDisable();
    }

    void Update()
    {
        if (dataStore != null)
            dataStore.Update();
    }
	
	public static void ReadData(BackendRes ber)
	{
        RefreshUsername();

        if (dataStore == null)
        {
            Debug.LogWarning("[SolnoLio] There is not backend for the current platform.");
            if (ber != null)
                ber(false, "There is not backend for the current platform");
            return;
        }

		// Failures are reported in order: no backend, no network, backend not available. Only when
		// all three checks pass does the backend receive the request and its callback.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
            if (dataStore.IsAvailable())
            {
                dataStore.ReadData(username, ber);
            }
            else
            {
                if (ber != null)
                    ber(false, "Cloud is not available");
            }
		}
        else
        {
            if (ber != null)
                ber(false, "No network connection");
        }
	}
	
	public static void WriteData(string data, BackendRes ber)
	{
		WriteData(data, false, ber);
	}

    public static void WriteData(string data)
    {
        WriteData(data, false, null);
    }
	
	/// <summary>
	/// force bypasses the five-minute throttle.
	/// </summary>
	public static void WriteData(string data, bool force, BackendRes ber)
	{
        RefreshUsername();

        if (dataStore == null)
        {
            Debug.LogWarning("There is not backend for the current platform.");
            if(ber!=null)
                ber(false, "There is not backend for the current platform");
            return;
        }
        
		
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(dataStore.IsAvailable())
			{
				TimeSpan dif = DateTime.Now - writeTimestamp;
				// Example: last write at 10:00:00. A call at 10:04:59 gives 299 s and is skipped;
				// one at 10:05:01 gives 301 s and is sent. A skipped write invokes no callback, so
				// a caller waiting on ber gets no answer.
				if(force || dif.TotalSeconds > 5*60)
				{
					// Adds the string's character count, not its encoded byte length.
					bytesWritten += data.Length;
					dataStore.WriteData(username, data, ber);
					writeTimestamp = DateTime.Now;
				}
			}
			else
			{
				if(ber!=null)
					ber(false, "Cloud is not available");
			}
		}
		else
		{
			if (ber != null) 
				ber(false, "No network connection");
		}
	}

    /// <summary>
    /// Unlike reads and writes, this makes no network or availability check before passing the
    /// request on.
    /// </summary>
    public static void RemoveData(BackendRes ber)
    {
        RefreshUsername();

        if (dataStore == null)
        {
            Debug.LogWarning("There is not backend for the current platform.");
            if (ber != null)
                ber(false, "There is not backend for the current platform");
            return;
        }

        dataStore.RemoveData(username, ber);
    }
	
	public static bool IsAvailable()
	{
		if(dataStore == null)
        {
            Debug.LogWarning("There is not backend for the current platform.");
            return false;
        }
		// Instance is set by the same Awake that creates dataStore, so it is present whenever
		// dataStore is.
		if(Instance.isEnabled && Application.internetReachability != NetworkReachability.NotReachable)
		{
			return dataStore.IsAvailable();
		}
		
		return false;
	}

    public static bool IsUserAuthenticated()
    {
        if (dataStore == null)
        {
            Debug.LogWarning("There is not backend for the current platform.");
            return false;
        }

        return dataStore.IsUserAuthenticated();
    }

    /// <summary>
    /// Listener for pushed data. It is only called when the backend is an iCloudDataStore.
    /// </summary>
    public void SetNewDataArrivedFromBackendCallback(OnNewDataArrivedFromDataStore cb)
    {
        onNewDataArrived = cb;
    }

    private void onNewDataArrivedFromBackend()
    {
        if (onNewDataArrived != null)
            onNewDataArrived();
    }
}
