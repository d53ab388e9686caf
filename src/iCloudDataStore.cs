/*
 * The player's saved GameData in iCloud's key-value store (iOS), under the key "data" that the
 * startup query reads too. Reads and writes finish at once. When iCloud tells of a change to the
 * data made elsewhere, the callback set with SetNewDataArrivedFromDataStoreCallback is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class iCloudDataStore : iDataStore
{
	private const string ICLOUD_KEY_DATA = "data";

	private OnNewDataArrivedFromDataStore onNewDataArrived;

	public void OnEnable()
	{
		iCloudManager.keyValueStoreDidChangeEvent += onKeyValueStoreDidChange;
	}

	public void OnDisable()
	{
		iCloudManager.keyValueStoreDidChangeEvent -= onKeyValueStoreDidChange;
	}

	public void Update() { }

	public void ReadData(string username, BackendRes ber)
	{
		if (!iCloudBinding.synchronize())
		{
			if (ber != null)
				ber(false, "iCloud could not be synchronized");
			return;
		}

		string data = iCloudBinding.stringForKey(ICLOUD_KEY_DATA);
		if (ber != null)
			ber(true, data ?? string.Empty);
	}

	public void WriteData(string username, string data, BackendRes ber)
	{
		iCloudBinding.setStringForKey(ICLOUD_KEY_DATA, data);
		iCloudBinding.synchronize();
		if (ber != null)
			ber(true, data);
	}

	public void RemoveData(string username, BackendRes ber)
	{
		iCloudBinding.removeObjectForKey(ICLOUD_KEY_DATA);
		iCloudBinding.synchronize();
		if (ber != null)
			ber(true, string.Empty);
	}

	public bool IsAvailable()
	{
		return true;
	}

	public bool IsUserAuthenticated()
	{
		return true;
	}

	public void SetTestUserName(string un) { }

	public void SetNewDataArrivedFromDataStoreCallback(OnNewDataArrivedFromDataStore cb)
	{
		onNewDataArrived = cb;
	}

	private void onKeyValueStoreDidChange(List<string> changedKeys)
	{
		if (changedKeys.Contains(ICLOUD_KEY_DATA) && onNewDataArrived != null)
		{
			Debug.Log("[iCloudDataStore] New data arrived from iCloud");
			onNewDataArrived();
		}
	}
}
