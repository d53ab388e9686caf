// Stand-in for the events of Prime31's iCloud plug-in (iCloudManager): raised by the iCloudBinding
// stand-in when a synchronize finds keys that changed in the store from outside (another device).
using System;
using System.Collections.Generic;

public class iCloudManager
{
	/// <summary>Keys of the key-value store that changed from outside: their names.</summary>
	public static event Action<List<string>> keyValueStoreDidChangeEvent;

	internal static void RaiseKeyValueStoreDidChange(List<string> changedKeys)
	{
		if (keyValueStoreDidChangeEvent != null) keyValueStoreDidChangeEvent(changedKeys);
	}
}
