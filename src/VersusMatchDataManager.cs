/*
 * Stores versus match lists and per-match retry counts in player prefs. Each is JSON that is
 * ASCII-encoded, XOR-encrypted with a constant key and Base64-encoded, and reads undo those steps
 * in reverse, keeping whatever parsed before any failure. GetMatchesList checks a
 * query-in-progress flag and a next-query time, and can split cached matches into pending and
 * finished by the receiver's end time.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
	
public class VersusMatchDataManager
{
	private const string key = "XOR_KEY_PLACEHOLDER";
	
	private const string MATCHES_LIST_KEY = "VersusMatchesData";
	private const string MATCHES_RETRIES_KEY = "VersusMatchesRetryData";
	
	private const int MIN_SECONDS_BETWEEN_QUERY = 5 * 60;
	private const int MIN_SECONDS_BETWEEN_QUERY_ERRORS = 1 * 60;
	private static float nextMatchesQueryTime;
	private static bool matchesQueryInProgress;
	
	public delegate void VersusMultiplayerSendMatchResponse(bool res);
	public static void SendMatchToServer(VersusMultiplayerMatchData matchData, VersusMultiplayerSendMatchResponse callback = null)
	{
		if (callback != null)
		{
			callback(false);
		}
	}
	
	public delegate void VersusMultiplayerSendMatchReplyResponse(bool res);
	public static void SendMatchReplyToServer(VersusMultiplayerMatchData matchData, VersusMultiplayerSendMatchReplyResponse callback = null)
	{
		if (callback != null)
		{
			callback(false);
		}
	}
	
	public static void RemoveFinishedMatch(VersusMultiplayerMatchData matchData)
	{
	}
	
	public delegate void VersusMultiplayerGetMatchesResponse(bool res, VersusMultiplayerMatchData[] pendingMatches, VersusMultiplayerMatchData[] finishedMatches);
	public static void GetMatchesList(VersusMultiplayerGetMatchesResponse callback = null, bool forceSkipCache = false)
	{
		if (!matchesQueryInProgress && (forceSkipCache || Time.realtimeSinceStartup > nextMatchesQueryTime))
		{
			if (callback != null)
			{
				callback(false, new VersusMultiplayerMatchData[0], new VersusMultiplayerMatchData[0]);
			}
		}
		else
		{
			// In this branch the reply comes from the cache alone and always reports success.
			VersusMultiplayerMatchData[] cachedMatches = GetMatchesListFromCache();
			
			List<VersusMultiplayerMatchData> pendingMatches = new List<VersusMultiplayerMatchData>();
			List<VersusMultiplayerMatchData> finishedMatches = new List<VersusMultiplayerMatchData>();
			foreach (VersusMultiplayerMatchData match in cachedMatches)
			{
				// A positive receiver end time means the reply has been played, so the match
				// counts as finished; otherwise it is pending.
				if (match.receiverEndTimeMs > 0)
				{
					finishedMatches.Add(match);
				}
				else
				{
					pendingMatches.Add(match);
				}
			}
			
			if (callback != null)
			{
				callback(true, pendingMatches.ToArray(), finishedMatches.ToArray());
			}
		}
	}
	
	public static VersusMultiplayerMatchData[] GetMatchesListFromCache()
	{	
		// A missing key yields an empty string, which skips decoding and returns an empty array.
		string json = PlayerPrefsWrapper.GetString(MATCHES_LIST_KEY, string.Empty);
		
		List<VersusMultiplayerMatchData> list = new List<VersusMultiplayerMatchData>();
		try
		{
			if (json != string.Empty)
			{
				byte[] encrypted = StringUtil.DecodeFrom64ToByteArray(json);
				byte[] byteArray = XOREncryption.Decrypt(encrypted, key);
				json = Encoding.ASCII.GetString(byteArray);
				
				object jsonList = MiniJSON.jsonDecode(json);
				if (jsonList is ArrayList)
				{
					ArrayList tmpList = (ArrayList)jsonList;
					// foreach casts each element to Hashtable, so a non-object element throws; the
					// catch logs it, and matches added before that point are still returned.
					foreach (Hashtable matchHt in tmpList)
					{
						VersusMultiplayerMatchData match = new VersusMultiplayerMatchData(matchHt);
						// Matches that fail IsValid are dropped without notice.
						if (match.IsValid())
						{
							list.Add(match);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
		}
		
		return list.ToArray();
	}
	
	/// <summary>
	/// Replaces the whole stored list and saves at once; ASCII encoding turns any non-ASCII
	/// character into '?'.
	/// </summary>
	public static void SetMatchesListInCache(VersusMultiplayerMatchData[] matches)
	{
		ArrayList list = new ArrayList();
		foreach (VersusMultiplayerMatchData match in matches)
		{
			list.Add(match.Serialize());
		}
		
		string json = MiniJSON.jsonEncode(list);
		byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(json);   
		byte[] encrypted = XOREncryption.Encrypt(byteArray, key);   
		string base64EncryptedGemsData = StringUtil.EncodeTo64(encrypted);
		
		PlayerPrefsWrapper.SetString(MATCHES_LIST_KEY, base64EncryptedGemsData);
		PlayerPrefsWrapper.Save();
	}
	
	/// <summary>
	/// Reads the whole retries table, updates one entry and writes it all back; a new matchId is
	/// added and an existing one is overwritten.
	/// </summary>
	public static void SetMatchRetriesData(string matchId, int retries)
	{
		Debug.Log("SetMatchRetriesData: " + retries);
		Dictionary<string, int> matchesRetries = GetMatchesRetriesData();
		matchesRetries[matchId] = retries;
		SetMatchesRetriesData(matchesRetries);
	}
	
	public static int GetMatchRetriesData(string matchId)
	{
		// Unknown ids, and an unreadable store, give 0.
		int retries = 0;
		Dictionary<string, int> matchesRetries = GetMatchesRetriesData();
		if (matchesRetries.ContainsKey(matchId))
		{
			retries = matchesRetries[matchId];
		}
		Debug.Log("GetMatchRetriesData: " + retries);
		return retries;
	}
	
	private static void SetMatchesRetriesData(Dictionary<string, int> retries)
	{	
		Hashtable ht = new Hashtable();
		foreach (KeyValuePair<string, int> kv in retries)
		{
			ht[kv.Key] = kv.Value; 
		}
		string json = MiniJSON.jsonEncode(ht);
		Debug.Log("SetMatchesRetriesData json: " + json);
		
		byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(json);   
		byte[] encrypted = XOREncryption.Encrypt(byteArray, key);   
		string base64EncryptedGemsData = StringUtil.EncodeTo64(encrypted);
		
		PlayerPrefsWrapper.SetString(MATCHES_RETRIES_KEY, base64EncryptedGemsData);
		PlayerPrefsWrapper.Save();
	}
	
	private static Dictionary<string, int> GetMatchesRetriesData()
	{
		string json = PlayerPrefsWrapper.GetString(MATCHES_RETRIES_KEY, string.Empty);
		
		Dictionary<string, int> dict = new Dictionary<string, int>();
		try
		{
			if (json != string.Empty)
			{
				byte[] encrypted = StringUtil.DecodeFrom64ToByteArray(json);
				byte[] byteArray = XOREncryption.Decrypt(encrypted, key);
				json = Encoding.ASCII.GetString(byteArray);
				Debug.Log("GetMatchesRetriesData json: " + json);
				
				object jsonDict = MiniJSON.jsonDecode(json);
				if (jsonDict is Hashtable)
				{
					Hashtable ht = (Hashtable)jsonDict;
					foreach (DictionaryEntry kv in ht)
					{
						// Convert is used because the decoder's numeric type is not fixed here; a
						// value that cannot convert throws, and the entries read so far are
						// returned.
						dict[Convert.ToString(kv.Key)] = Convert.ToInt32(kv.Value);
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
		}
		
		return dict;
	}
}
