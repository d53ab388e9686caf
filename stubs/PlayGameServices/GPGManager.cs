// Stand-in for the events of Prime31's Google Play Game Services plug-in (GPGManager): the plug-in
// stand-in (PlayGameServices) raises them at once, on the caller's thread, when a sign-in, sign-out
// or cloud-data call finishes. The class is partial: the events of the other calls (achievements,
// scores) can be declared beside it in files of their own.
using System;

public partial class GPGManager
{
	/// <summary>Signed in: the player's id.</summary>
	public static event Action<string> authenticationSucceededEvent;
	/// <summary>Sign-in failed: the reason.</summary>
	public static event Action<string> authenticationFailedEvent;
	public static event Action userSignedOutEvent;

	/// <summary>Cloud data read: the key and the data.</summary>
	public static event Action<int, string> loadCloudDataForKeySucceededEvent;
	/// <summary>Cloud data not read: the reason ("State key not found" when the key holds nothing).</summary>
	public static event Action<string> loadCloudDataForKeyFailedEvent;
	/// <summary>Cloud data deleted: the key.</summary>
	public static event Action<string> deleteCloudDataForKeySucceededEvent;
	/// <summary>Cloud data not deleted: the reason.</summary>
	public static event Action<string> deleteCloudDataForKeyFailedEvent;

	internal static void RaiseAuthenticationSucceeded(string playerId) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId); }
	internal static void RaiseAuthenticationFailed(string error) { if (authenticationFailedEvent != null) authenticationFailedEvent(error); }
	internal static void RaiseUserSignedOut() { if (userSignedOutEvent != null) userSignedOutEvent(); }
	internal static void RaiseLoadCloudDataSucceeded(int key, string data) { if (loadCloudDataForKeySucceededEvent != null) loadCloudDataForKeySucceededEvent(key, data); }
	internal static void RaiseLoadCloudDataFailed(string error) { if (loadCloudDataForKeyFailedEvent != null) loadCloudDataForKeyFailedEvent(error); }
	internal static void RaiseDeleteCloudDataSucceeded(string key) { if (deleteCloudDataForKeySucceededEvent != null) deleteCloudDataForKeySucceededEvent(key); }
	internal static void RaiseDeleteCloudDataFailed(string error) { if (deleteCloudDataForKeyFailedEvent != null) deleteCloudDataForKeyFailedEvent(error); }
}
