/*
 * The definitions of the leaderboards on the game's backend: adds one and lists them all. The
 * requests go through LeaderboardManager's queue:
 *   lbtadd (token.id.name.lowToHigh.minScore.maxScore) -> the id of the new leaderboard
 *   lbtlist (no data)                                   -> a JSON array of the definitions, each
 *     {"id", "name", "lowToHigh", "minScore", "maxScore", "scorePrefix", "scoreSufix"}
 * Id and name are sent in base64, lowToHigh as 1 or 0; int.MinValue and int.MaxValue (or -1) leave
 * the score range open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LeaderboardTypeManager
{
	private const string ACTION_ADD = "lbtadd";
	private const string ACTION_LIST = "lbtlist";

	private static LeaderboardTypeManager instance;

	public static LeaderboardTypeManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LeaderboardTypeManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Adds a leaderboard; cbfn gets its id, or the reason it was refused.
	/// </summary>
	public void Add(string id, string name, bool lowToHigh, int minScore, int maxScore, GarvaRoRes cbfn)
	{
		LeaderboardManager.Instance.Send(ACTION_ADD, true, new string[] {
			StringUtil.EncodeTo64(id),
			StringUtil.EncodeTo64(name),
			lowToHigh ? "1" : "0",
			minScore.ToString(CultureInfo.InvariantCulture),
			maxScore.ToString(CultureInfo.InvariantCulture)
		}, cbfn);
	}

	/// <summary>
	/// Reads the definitions of all the leaderboards.
	/// </summary>
	public void List(GarvaRoLeaderboardTypeListRes cbfn)
	{
		LeaderboardManager.Instance.Send(ACTION_LIST, false, new string[0], delegate(bool res, string str)
		{
			List<LeaderboardType> types = null;
			if (res)
			{
				types = ReadTypes(str);
				if (types == null)
				{
					Debug.Log("[LeaderboardTypeManager] The list is not a JSON array: " + str);
					res = false;
				}
			}

			if (cbfn != null)
			{
				cbfn(res, types);
			}
		});
	}

	private static List<LeaderboardType> ReadTypes(string json)
	{
		ArrayList array = MiniJSON.jsonDecode(json) as ArrayList;
		if (array == null)
		{
			return null;
		}

		List<LeaderboardType> types = new List<LeaderboardType>();
		foreach (object item in array)
		{
			Hashtable table = item as Hashtable;
			if (table == null)
			{
				continue;
			}

			LeaderboardType type = new LeaderboardType();
			type.id = ReadString(table, "id");
			type.name = ReadString(table, "name");
			type.lowToHigh = table["lowToHigh"] is bool && (bool)table["lowToHigh"];
			type.minScore = ReadInt(table, "minScore", int.MinValue);
			type.maxScore = ReadInt(table, "maxScore", int.MaxValue);
			type.scorePrefix = ReadString(table, "scorePrefix");
			type.scoreSufix = ReadString(table, "scoreSufix");
			types.Add(type);
		}
		return types;
	}

	private static string ReadString(Hashtable table, string key)
	{
		object value = table[key];
		return value != null ? value.ToString() : string.Empty;
	}

	private static int ReadInt(Hashtable table, string key, int defaultValue)
	{
		object value = table[key];
		if (value is double)
		{
			double d = (double)value;
			if (d <= int.MinValue)
			{
				return int.MinValue;
			}
			if (d >= int.MaxValue)
			{
				return int.MaxValue;
			}
			return (int)d;
		}
		return defaultValue;
	}
}
