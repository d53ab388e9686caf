// Stand-in for Prime31's Google Play Game Services plug-in (PlayGameServices): there is no Play
// Games service here. One local player ("local-player") signs in whenever asked; the sign-in and the
// cloud save's data, by key, are kept in the file PlayGameServices.txt of Application.persistentDataPath,
// so a later start on the same data folder finds them (init signs the player in again when the last
// start left them signed in). Every call finishes at once and raises its GPGManager event before it
// returns. The class is partial: the other calls (achievements, scores) can live in files of their
// own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public partial class PlayGameServices
{
	public const string PlayerId = "local-player";
	public const string StateKeyNotFound = "State key not found";

	static bool debugLog;
	static string loadedFrom;
	static bool signedIn;
	static readonly Dictionary<int, string> cloudData = new Dictionary<int, string>();

	/// <summary>The client id passed to init, and whether init ran.</summary>
	public static string ClientId { get; private set; }
	public static bool Initialized { get; private set; }

	public static void enableDebugLog(bool shouldEnable)
	{
		debugLog = shouldEnable;
	}

	public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
	{
		ClientId = clientId;
		Initialized = true;
		Log("init " + clientId);
		Load();
		// a player who was signed in is signed in again silently
		if (signedIn) GPGManager.RaiseAuthenticationSucceeded(PlayerId);
	}

	public static void authenticate()
	{
		Load();
		signedIn = true;
		Save();
		Log("authenticate: signed in as " + PlayerId);
		GPGManager.RaiseAuthenticationSucceeded(PlayerId);
	}

	public static void signOut()
	{
		Load();
		bool was = signedIn;
		signedIn = false;
		Save();
		Log("signOut");
		if (was) GPGManager.RaiseUserSignedOut();
	}

	public static bool isSignedIn()
	{
		Load();
		return signedIn;
	}

	/// <summary>Sets the data the cloud save keeps for the key (0 to 3).</summary>
	public static void setStateData(string stateData, int key)
	{
		Load();
		if (!signedIn) { Log("setStateData: not signed in"); return; }
		cloudData[key] = stateData ?? "";
		Save();
		Log("setStateData " + key + " (" + (stateData ?? "").Length + " chars)");
	}

	/// <summary>Reads the key's data: loadCloudDataForKeySucceededEvent(key, data), else loadCloudDataForKeyFailedEvent.</summary>
	public static void loadCloudDataForKey(int key, bool useRemoteDataForConflictResolution)
	{
		Load();
		string data;
		if (!signedIn) { Log("loadCloudDataForKey: not signed in"); GPGManager.RaiseLoadCloudDataFailed("Not signed in"); }
		else if (cloudData.TryGetValue(key, out data)) { Log("loadCloudDataForKey " + key); GPGManager.RaiseLoadCloudDataSucceeded(key, data); }
		else { Log("loadCloudDataForKey " + key + ": " + StateKeyNotFound); GPGManager.RaiseLoadCloudDataFailed(StateKeyNotFound); }
	}

	/// <summary>Deletes the key's data: deleteCloudDataForKeySucceededEvent(key), else deleteCloudDataForKeyFailedEvent.</summary>
	public static void deleteCloudDataForKey(int key, bool useRemoteDataForConflictResolution)
	{
		Load();
		if (!signedIn) { Log("deleteCloudDataForKey: not signed in"); GPGManager.RaiseDeleteCloudDataFailed("Not signed in"); }
		else if (cloudData.Remove(key)) { Save(); Log("deleteCloudDataForKey " + key); GPGManager.RaiseDeleteCloudDataSucceeded(key.ToString()); }
		else { Log("deleteCloudDataForKey " + key + ": " + StateKeyNotFound); GPGManager.RaiseDeleteCloudDataFailed(StateKeyNotFound); }
	}

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayGameServices.txt"); } }

	/// <summary>Reads the file once for each data folder: "signedIn 0|1" and "state KEY BASE64" lines.</summary>
	static void Load()
	{
		string path = FilePath;
		if (path == loadedFrom) return;
		loadedFrom = path;
		signedIn = false;
		cloudData.Clear();
		if (!File.Exists(path)) return;
		foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
		{
			string[] p = line.Split('\t');
			int key;
			if (p.Length == 2 && p[0] == "signedIn") signedIn = p[1] == "1";
			else if (p.Length == 3 && p[0] == "state" && int.TryParse(p[1], out key))
			{
				try { cloudData[key] = Encoding.UTF8.GetString(Convert.FromBase64String(p[2])); }
				catch (FormatException) { }
			}
		}
	}

	static void Save()
	{
		var sb = new StringBuilder();
		sb.Append("signedIn\t").Append(signedIn ? "1" : "0").Append('\n');
		foreach (var p in cloudData)
			sb.Append("state\t").Append(p.Key).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(p.Value))).Append('\n');
		File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
	}

	static void Log(string message)
	{
		if (debugLog) Debug.Log("PlayGameServices." + message);
	}
}
