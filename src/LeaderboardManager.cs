/*
 * The leaderboards on the game's backend: reports a player's score, reads a player's score and the
 * time left until the leaderboards are reset. It also runs, one at a time in the order asked, the
 * requests of LeaderboardTypeManager and BackendLeaderboardsBase. Each request posts a form with
 * "action" = its name and "dt" = the signed data "fields.check" (CmdGetToken.SignedData); those
 * that change the leaderboards ask CmdGetToken for a token first and put it at the head of the
 * fields. The backend answers "[res]...[/res]" or "[err]reason[/err]":
 *   lbsadd (token.playerId.alias.lbId.score.level.override)  -> the score the leaderboard keeps
 *   lbsget (playerId.lbId)                                   -> the player's score
 *   lbreset (no data)                                        -> seconds left to the reset
 * Texts are sent in base64 and numbers as they are. A request made while offline fails at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LeaderboardManager : MonoBehaviorSingletonCreate<LeaderboardManager>
{
	private const string ACTION_ADD_SCORE = "lbsadd";
	private const string ACTION_GET_SCORE = "lbsget";
	private const string ACTION_TIME_TO_RESET = "lbreset";

	private class Request
	{
		public string action;
		public bool needsToken;
		public string[] fields;
		public GarvaRoRes cb;
	};

	private Queue<Request> queue = new Queue<Request>();
	private Request current;
	private bool waitingToken;
	private WWW www;
	private float accumTime;
	private float lastTime;

	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Reports a player's score; cbfn gets the score the leaderboard keeps for the player.
	/// </summary>
	public void ReportScore(string playerId, string playerAlias, string lbId, int score, ScoreOverride scoreOverride, GarvaRoRes cbfn)
	{
		ReportScore(playerId, playerAlias, lbId, score, 0, scoreOverride, cbfn);
	}

	/// <summary>
	/// Reports a player's score with the player's level (0 keeps the level the backend knows).
	/// </summary>
	public void ReportScore(string playerId, string playerAlias, string lbId, int score, int playerLevel, ScoreOverride scoreOverride, GarvaRoRes cbfn)
	{
		Send(ACTION_ADD_SCORE, true, new string[] {
			StringUtil.EncodeTo64(playerId),
			StringUtil.EncodeTo64(playerAlias),
			StringUtil.EncodeTo64(lbId),
			score.ToString(CultureInfo.InvariantCulture),
			playerLevel.ToString(CultureInfo.InvariantCulture),
			scoreOverride.ToString()
		}, cbfn);
	}

	/// <summary>
	/// Reads the player's score on the leaderboard; it fails when the player has none.
	/// </summary>
	public void GetScoreById(string playerId, string lbId, GarvaRoGetScoreByIdRes cbfn)
	{
		Send(ACTION_GET_SCORE, false, new string[] {
			StringUtil.EncodeTo64(playerId),
			StringUtil.EncodeTo64(lbId)
		}, delegate(bool res, string str)
		{
			int score = 0;
			if (res && !int.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
			{
				Debug.Log("[LeaderboardManager] The score is not a number: " + str);
				res = false;
			}

			if (cbfn != null)
			{
				cbfn(res, res ? score : 0);
			}
		});
	}

	/// <summary>
	/// Reads the time left until the leaderboards are reset.
	/// </summary>
	public void GetTimeLeftToReset(GarvaRoGetTimeLeftToResetRes cbfn)
	{
		Send(ACTION_TIME_TO_RESET, false, new string[0], delegate(bool res, string str)
		{
			long seconds = 0;
			if (res && !long.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds))
			{
				Debug.Log("[LeaderboardManager] The time left to the reset is not a number: " + str);
				res = false;
			}

			if (cbfn != null)
			{
				cbfn(res, res ? TimeSpan.FromSeconds(Math.Max(0, seconds)) : TimeSpan.MinValue);
			}
		});
	}

	/// <summary>
	/// Queues a request: its name, whether it carries a token, its fields (already encoded) and
	/// the callback that gets the text of the answer.
	/// </summary>
	internal void Send(string action, bool needsToken, string[] fields, GarvaRoRes cbfn)
	{
		Request request = new Request();
		request.action = action;
		request.needsToken = needsToken;
		request.fields = fields ?? new string[0];
		request.cb = cbfn;
		queue.Enqueue(request);
	}

	void Update()
	{
		CmdGetToken.Update();

		if (current == null)
		{
			if (queue.Count == 0)
			{
				return;
			}

			current = queue.Dequeue();
			SendCurrent();
			return;
		}

		if (www == null)
		{
			return;
		}

		float deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;

		if (www.isDone)
		{
			WWW request = www;
			www = null;

			string str;
			bool res = CmdGetToken.ReadAnswer(request, current.action, out str);
			Finish(res, str);
		}
		else
		{
			accumTime += deltaTime;
			if (accumTime > CmdGetToken.Timeout())
			{
				www.Dispose();
				www = null;
				CmdGetToken.Log(current.action + ". Command timeout");
				Finish(false, "Command timeout");
			}
		}
	}

	private void SendCurrent()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Finish(false, "No internet connection");
			return;
		}

		if (current.needsToken)
		{
			waitingToken = true;
			CmdGetToken.GetToken(SystemInfo.deviceUniqueIdentifier, OnToken);
		}
		else
		{
			Post(null);
		}
	}

	private void OnToken(bool res, string token)
	{
		if (!waitingToken || current == null)
		{
			return;
		}

		waitingToken = false;
		if (!res)
		{
			Finish(false, token);
			return;
		}

		Post(token);
	}

	private void Post(string token)
	{
		List<string> fields = new List<string>();
		if (token != null)
		{
			fields.Add(token);
		}
		fields.AddRange(current.fields);

		string dt = fields.Count > 0 ? CmdGetToken.SignedData(fields.ToArray()) : string.Empty;
		www = CmdGetToken.Post(current.action, dt);
		if (www == null)
		{
			Finish(false, "The backend's address is not set");
			return;
		}

		accumTime = 0.0f;
		lastTime = Time.realtimeSinceStartup;
	}

	private void Finish(bool res, string str)
	{
		// Cleared before the callback, which may queue the next request.
		Request request = current;
		current = null;
		waitingToken = false;
		www = null;

		if (!res)
		{
			CmdGetToken.Log(request.action + ". Failed: " + str);
		}

		if (request.cb != null)
		{
			request.cb(res, str);
		}
	}
}
