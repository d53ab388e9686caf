/*
 * The leaderboards as the game's backend keeps them, for the screens that show the friends'
 * scores. GetScoresFriends asks, through LeaderboardManager's queue, for the scores of the given
 * friends and of the local player (GamePlayer.PlayerId) on one leaderboard:
 *   lbsfriends (lbId.time.ids) -> a JSON array, best first, of
 *     {"playerId", "playerAlias", "score", "rank", "playerLevel"}
 * lbId in base64, time the LeaderboardTime's name, ids each in base64 and joined with commas; the
 * rank is the player's place on the whole leaderboard, from 0, and players without a score are
 * left out. GetScoreData gives the rows of the last answer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackendLeaderboardsBase
{
	private const string ACTION_SCORES_FRIENDS = "lbsfriends";

	private List<GameLeaderboard> scoreData = new List<GameLeaderboard>();

	/// <summary>
	/// Asks for the scores of the friends and the local player; cbfn tells whether they came, and
	/// GetScoreData gives them.
	/// </summary>
	public void GetScoresFriends(string lbId, LeaderboardTime time, string[] friendIds, SolnoLioCommandResult cbfn)
	{
		List<string> ids = new List<string>();
		if (friendIds != null)
		{
			foreach (string id in friendIds)
			{
				if (!string.IsNullOrEmpty(id) && !ids.Contains(id))
				{
					ids.Add(id);
				}
			}
		}

		string playerId = GamePlayer.PlayerId;
		if (!string.IsNullOrEmpty(playerId) && !ids.Contains(playerId))
		{
			ids.Add(playerId);
		}

		string[] idsE = new string[ids.Count];
		for (int i = 0; i < ids.Count; i++)
		{
			idsE[i] = StringUtil.EncodeTo64(ids[i]);
		}

		LeaderboardManager.Instance.Send(ACTION_SCORES_FRIENDS, false, new string[] {
			StringUtil.EncodeTo64(lbId),
			time.ToString(),
			string.Join(",", idsE)
		}, delegate(bool res, string str)
		{
			string error = res ? null : str;
			if (res)
			{
				List<GameLeaderboard> rows = ReadRows(str);
				if (rows != null)
				{
					scoreData = rows;
				}
				else
				{
					res = false;
					error = "The scores are not a JSON array: " + str;
					Debug.Log("[BackendLeaderboards] " + error);
				}
			}

			if (cbfn != null)
			{
				cbfn(res, error);
			}
		});
	}

	/// <summary>
	/// The rows of the last scores that came, best first.
	/// </summary>
	public List<GameLeaderboard> GetScoreData()
	{
		return scoreData;
	}

	private static List<GameLeaderboard> ReadRows(string json)
	{
		ArrayList array = MiniJSON.jsonDecode(json) as ArrayList;
		if (array == null)
		{
			return null;
		}

		List<GameLeaderboard> rows = new List<GameLeaderboard>();
		foreach (object item in array)
		{
			Hashtable table = item as Hashtable;
			if (table == null || table["playerId"] == null)
			{
				continue;
			}

			GameLeaderboard row = new GameLeaderboard();
			row.playerId = table["playerId"].ToString();
			row.score = ReadInt(table, "score");
			row.rank = ReadInt(table, "rank");
			row.playerLevel = ReadInt(table, "playerLevel");
			rows.Add(row);
		}
		return rows;
	}

	private static int ReadInt(Hashtable table, string key)
	{
		object value = table[key];
		return value is double ? (int)(double)value : 0;
	}
}
