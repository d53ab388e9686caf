/*
 * The mob requests to the game's backend, and the component that runs the FredMob requests each
 * frame (the token, the startup query and its own). GetChallengeStatus asks for the local player's
 * standing in a mob; PlayerUpdate reports a qualifying run of a player in a mob. Each gets a token
 * (CmdGetToken), then posts a form with "action" = "mob_status" or "mob_player_update" and "dt" =
 * the signed data "token.challengeId.playerId.check" (the player id in base64). The backend answers
 * "[res]{the FredMobStatus' JSON}[/res]" (for an update, the standing after it) or
 * "[err]reason[/err]"; the callback gets the standing, or false and null.
 *
 * The requests go one at a time in the order they were asked; a failed run report is sent again
 * up to three times, two seconds apart. Instance is the component in the scene (one is made, kept
 * across loads, when a request is asked for without one).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FredMob;

public class FredMobManager : MonoBehaviour
{
	public delegate void StatusRes(bool res, FredMobStatus status);

	private const string ACTION_STATUS = "mob_status";
	private const string ACTION_PLAYER_UPDATE = "mob_player_update";

	private const int MAX_ATTEMPTS = 3;
	private const float WAIT_TIME_BETWEEN_ATTEMPTS = 2.0f;

	private class Request
	{
		public string action;
		public int challengeId;
		public string playerId;
		public StatusRes cb;
		public bool retry;
		public int attempt;
	}

	public static FredMobManager Instance;

	private static List<Request> queue = new List<Request>();
	private static Request current;
	private static bool waitingToken;
	private static float sendTime;
	private static WWW www;
	private static float accumTime;
	private static float lastTime;

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(this);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Update()
	{
		CmdGetToken.Update();
		StartupQuery.Update();
		UpdateRequests();
	}

	/// <summary>
	/// Whether a mob request is on its way (or waiting to be sent again).
	/// </summary>
	public static bool IsWaiting()
	{
		return current != null;
	}

	/// <summary>
	/// Asks for the local player's standing in the mob.
	/// </summary>
	public static void GetChallengeStatus(int challengeId, StatusRes cbfn)
	{
		Enqueue(ACTION_STATUS, challengeId, GamePlayer.FacebookPlayerId, cbfn, false);
	}

	/// <summary>
	/// Reports a qualifying run of the player in the mob; cbfn (may be null) gets the standing
	/// after it.
	/// </summary>
	public static void PlayerUpdate(int challengeId, string playerId, StatusRes cbfn)
	{
		Enqueue(ACTION_PLAYER_UPDATE, challengeId, playerId, cbfn, true);
	}

	/// <summary>
	/// Makes the component that runs the requests when there is none.
	/// </summary>
	internal static void EnsureInstance()
	{
		if (Instance == null)
		{
			Instance = new GameObject("FredMobManager").AddComponent<FredMobManager>();
		}
	}

	private static void Enqueue(string action, int challengeId, string playerId, StatusRes cbfn, bool retry)
	{
		Request request = new Request();
		request.action = action;
		request.challengeId = challengeId;
		request.playerId = playerId ?? string.Empty;
		request.cb = cbfn;
		request.retry = retry;
		request.attempt = 0;
		queue.Add(request);

		EnsureInstance();
	}

	private static void UpdateRequests()
	{
		if (current == null)
		{
			if (queue.Count == 0)
			{
				return;
			}

			current = queue[0];
			queue.RemoveAt(0);
			sendTime = Time.realtimeSinceStartup;
		}

		if (www == null)
		{
			if (!waitingToken && Time.realtimeSinceStartup >= sendTime)
			{
				waitingToken = true;
				CmdGetToken.GetToken(SystemInfo.deviceUniqueIdentifier, OnToken);
			}
			return;
		}

		float deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;

		if (www.isDone)
		{
			WWW request = www;
			www = null;

			string str;
			if (!CmdGetToken.ReadAnswer(request, current.action, out str))
			{
				Fail();
				return;
			}

			Hashtable table = MiniJSON.jsonDecode(str) as Hashtable;
			if (table == null)
			{
				CmdGetToken.Log(current.action + ". The answer is not a JSON object: " + str);
				Fail();
				return;
			}

			Finish(true, new FredMobStatus(table));
		}
		else
		{
			accumTime += deltaTime;
			if (accumTime > CmdGetToken.Timeout())
			{
				www.Dispose();
				www = null;
				CmdGetToken.Log(current.action + ". Command timeout");
				Fail();
			}
		}
	}

	private static void OnToken(bool res, string token)
	{
		waitingToken = false;
		if (current == null)
		{
			return;
		}

		if (!res)
		{
			CmdGetToken.Log(current.action + ". No token: " + token);
			Fail();
			return;
		}

		www = CmdGetToken.Post(current.action, CmdGetToken.SignedData(token,
		                                                                current.challengeId.ToString(),
		                                                                StringUtil.EncodeTo64(current.playerId)));
		if (www == null)
		{
			Fail();
			return;
		}

		accumTime = 0.0f;
		lastTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Sends the current request again later when it may be, else reports the failure.
	/// </summary>
	private static void Fail()
	{
		current.attempt++;
		if (current.retry && current.attempt < MAX_ATTEMPTS)
		{
			sendTime = Time.realtimeSinceStartup + WAIT_TIME_BETWEEN_ATTEMPTS;
			return;
		}

		Finish(false, null);
	}

	private static void Finish(bool res, FredMobStatus status)
	{
		// Cleared before the callback, so that it may ask for the next request.
		Request request = current;
		current = null;
		www = null;

		if (request.cb != null)
		{
			request.cb(res, status);
		}
	}
}
