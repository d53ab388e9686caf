/*
 * Holds one multiplayer versus match: the sender's id, avatar, recorded path and time, the
 * receiver's id and time, and both retry counts. Serialize and Deserialize map it to and from a
 * dictionary with the same keys, and IsValid decides which stored matches are accepted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VersusMultiplayerMatchData
{
	public const string TEMP_MATCH_ID = "temp";
	
	public string matchId = TEMP_MATCH_ID;
	public string versusId;
	public int seed;
	public string senderId = string.Empty;
	public GhostAvatarDescription senderDescription;
	public GhostRecordedPosition[] senderPath;
	public int senderEndTimeMs;
	public int senderRetries = 0;
	public string receiverId = string.Empty;
	public int receiverEndTimeMs;
	public int receiverRetries = 0;
	
	public VersusMultiplayerMatchData()
	{
		senderDescription = new GhostAvatarDescription();
		senderPath = new GhostRecordedPosition[0];
	}
	
	/// <summary>
	/// Deserialize sets every field, so the field initializers give way to stored values or the
	/// defaults below.
	/// </summary>
	public VersusMultiplayerMatchData(Hashtable ht)
	{
		Deserialize(ht);
	}
		
	public Dictionary<string, string> Serialize()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		MiniJSONUtils.SetString(dict, "matchId", matchId);
		MiniJSONUtils.SetString(dict, "versusId", versusId);
		MiniJSONUtils.SetInt32(dict, "seed", seed);
		MiniJSONUtils.SetString(dict, "senderId", senderId);
		MiniJSONUtils.SetJson(dict, "senderDescription", senderDescription.Serialize());
		MiniJSONUtils.SetBytes(dict, "senderPath", GhostRecorderSerializer.Serialize(senderPath));
		MiniJSONUtils.SetInt32(dict, "senderEndTimeMs", senderEndTimeMs);
		MiniJSONUtils.SetInt32(dict, "senderRetries", senderRetries);
		MiniJSONUtils.SetString(dict, "receiverId", receiverId);
		MiniJSONUtils.SetInt32(dict, "receiverEndTimeMs", receiverEndTimeMs);
		MiniJSONUtils.SetInt32(dict, "receiverRetries", receiverRetries);
		return dict;
	}
	
	public void Deserialize(Hashtable ht)
	{
		// Missing keys fall back to empty or zero values, which IsValid rejects for the required
		// fields.
		matchId = MiniJSONUtils.GetString(ht, "matchId", string.Empty);
		versusId = MiniJSONUtils.GetString(ht, "versusId", string.Empty);
		seed = MiniJSONUtils.GetInt32(ht, "seed", 0);
		senderId = MiniJSONUtils.GetString(ht, "senderId", string.Empty);
		senderDescription = new GhostAvatarDescription(MiniJSONUtils.GetJson(ht, "senderDescription"));
		senderPath = GhostRecorderSerializer.Deserialize(MiniJSONUtils.GetBytes(ht, "senderPath", new byte[0]));
		senderEndTimeMs = MiniJSONUtils.GetInt32(ht, "senderEndTimeMs", 0);
		senderRetries = MiniJSONUtils.GetInt32(ht, "senderRetries", 0);
		receiverId = MiniJSONUtils.GetString(ht, "receiverId", string.Empty);
		receiverEndTimeMs = MiniJSONUtils.GetInt32(ht, "receiverEndTimeMs", 0);
		receiverRetries = MiniJSONUtils.GetInt32(ht, "receiverRetries", 0);
	}
	
	/// <summary>
	/// Requires every id, a nonempty sender path, a nonzero sender character, a sender time over
	/// 1000 ms and at least one sender retry. Receiver time and retries are not checked, so pending
	/// matches pass. E.g. senderEndTimeMs 1000 fails and 1001 passes.
	/// </summary>
	public bool IsValid()
	{
		return !string.IsNullOrEmpty(matchId)
			&& !string.IsNullOrEmpty(versusId)
			&& !string.IsNullOrEmpty(senderId)
			&& !string.IsNullOrEmpty(receiverId)
			&& senderPath != null
			&& senderPath.Length > 0
			&& senderDescription.characterId != 0
			&& senderEndTimeMs > 1000
			&& senderRetries >= 1;
	}
}
