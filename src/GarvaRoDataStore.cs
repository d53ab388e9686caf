/*
 * Adapts the shared WebDataStore singleton to iDataStore: it rejects requests without a username
 * and forwards reads, writes and per-frame updates to that singleton.
 */
using UnityEngine;

public class GarvaRoDataStore : iDataStore 
{
	public GarvaRoDataStore () { }

    public void OnEnable() { }
    public void OnDisable() { }

    public void Update()
    {
        if (WebDataStore.Instance != null)
            WebDataStore.Instance.Update();
    }
	
    public void ReadData(string username, BackendRes ber)
    {
        if (username == null)
        {
            Debug.Log("The userName of GarvaRoDataStore is not set");
            if(ber!=null)
                ber(false, "The userName of GarvaRoDataStore is not set");
            return;
        }

        // The lambda always gives WebDataStore a non-null delegate, while a null ber is simply
        // dropped.
        WebDataStore.Instance.ReadData(username, (res, str) => { if (ber != null) ber(res, str); });
	}

    public void WriteData(string username, string data, BackendRes ber)
    {
        if (username == null)
        {
            Debug.Log("The userName of GarvaRoDataStore is not set");
            if (ber != null)
                ber(false, "The userName of GarvaRoDataStore is not set");
            return;
        }

        WebDataStore.Instance.WriteData(username, data, (res, str) => { if (ber != null) ber(res, str); });
    }

	public void RemoveData(string username, BackendRes ber)
    {
        Debug.LogError("RemoveData is NOT yet supported");
        // Sends the remote remove but ignores its result, then reports failure with an empty
        // message to the caller every time.
        WebDataStore.Instance.RemoveData(username, (res, str) => { });
        if (ber != null)
            ber(false, string.Empty);
	}

    public bool IsAvailable()
    {
        // Availability only tests device reachability. IsUserAuthenticated returns true because no
        // sign-in is involved.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public bool IsUserAuthenticated()
    {
        return true;
    }

    public void SetTestUserName(string un) { }
}
