/*
 * Sends the player's record to the game's backend: the player's and the device's info, purchases,
 * player variables, sessions and stats. Each request is queued and sent one at a time through the
 * Cmd* commands (CmdPlayerInfoAdd "api", CmdDevInfoAdd "adi", CmdPlayerItemBuy "pib",
 * CmdPlayerInsertVar "pivar"/"puvar"), which this component polls each frame, or posted here for
 * those without a command: "pvb" (an item bought with the game's currency, its price in
 * hundredths), "pss" and "pse" (a session's start and end) and "pas" (the player's stats), each
 * with the signed data "token.fields.check". The requests that carry a token ask CmdGetToken for
 * it first. While the device is offline a request waits, and one that fails while offline is sent
 * again once the network is back; any other answer goes to the request's callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PlayerInfoManager : MonoBehaviorSingletonCreate<PlayerInfoManager>
{
	private const string OP_VC_BUY = "pvb";
	private const string OP_SESSION_START = "pss";
	private const string OP_SESSION_END = "pse";
	private const string OP_PLAYER_STATS = "pas";

	/// <summary>
	/// Seconds between two looks at the network while offline.
	/// </summary>
	private const float OFFLINE_WAIT = 2.0f;

	private enum State
	{
		IDLE,
		WAITING_TOKEN,
		SENT
	};

	private class Request
	{
		public string name;
		public bool needsToken;
		public Action<string> send;
		public GarvaRoRes cb;

		public Request(string name, bool needsToken, Action<string> send, GarvaRoRes cb)
		{
			this.name = name;
			this.needsToken = needsToken;
			this.send = send;
			this.cb = cb;
		}
	};

	private Queue<Request> queue = new Queue<Request>();
	private Request current;
	private State state = State.IDLE;
	private float nextTry;

	private WWW www;
	private string wwwOp;
	private float accumTime;
	private float lastTime;

	private string sessionDevId;

	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
	}

	#region Requests
	/// <summary>
	/// Sends the player's social profile (op "api").
	/// </summary>
	public void AddPlayerInfo(string playerId, string devId, string playerName, string playerUserName, bool isMale,
	                          DateTime birthdate, string email, string location, string locId, GarvaRoRes cbfn)
	{
		Enqueue("api", true, delegate(string token)
		{
			CmdPlayerInfoAdd.AddInfo(token, playerId, devId, playerName, playerUserName, isMale, birthdate, email, location, locId, OnAnswer);
		}, cbfn);
	}

	/// <summary>
	/// Sends the device's platform, model and OS version (op "adi").
	/// </summary>
	public void AddDevInfo(string devId, string platformName, string modelName, string soVersion, GarvaRoRes cbfn)
	{
		Enqueue("adi", true, delegate(string token)
		{
			CmdDevInfoAdd.AddDevInfo(token, devId, platformName, modelName, soVersion, OnAnswer);
		}, cbfn);
	}

	/// <summary>
	/// Sends an in-app purchase: the item and its price (op "pib").
	/// </summary>
	public void AddItemBuyInfo(string devId, int itemId, int skPrice, GarvaRoRes cbfn)
	{
		Enqueue("pib", true, delegate(string token)
		{
			CmdPlayerItemBuy.ItemBuy(token, devId, itemId, skPrice, OnAnswer);
		}, cbfn);
	}

	/// <summary>
	/// Sends an item bought with the game's currency (op "pvb": token.devId.itemId.price.check, the
	/// price in hundredths, as a dot would split the field).
	/// </summary>
	public void AddVirtualCurrencyBuyInfo(string devId, int vcItemId, float price, GarvaRoRes cbfn)
	{
		Enqueue(OP_VC_BUY, true, delegate(string token)
		{
			Post(OP_VC_BUY, token,
			     StringUtil.EncodeTo64(devId),
			     vcItemId.ToString(CultureInfo.InvariantCulture),
			     Mathf.RoundToInt(price * 100.0f).ToString(CultureInfo.InvariantCulture));
		}, cbfn);
	}

	/// <summary>
	/// Adds a row to a player variable (op "pivar"); at least the first value must be given.
	/// </summary>
	public void InsertVar(string devId, string varName, string varParam1, string varParam2, string varParam3, GarvaRoRes cbfn)
	{
		EnqueueVar(true, devId, varName, varParam1, varParam2, varParam3, cbfn);
	}

	/// <summary>
	/// Sets the values of a player variable (op "puvar"); at least the first value must be given.
	/// </summary>
	public void UpdateVar(string devId, string varName, string varParam1, string varParam2, string varParam3, GarvaRoRes cbfn)
	{
		EnqueueVar(false, devId, varName, varParam1, varParam2, varParam3, cbfn);
	}

	/// <summary>
	/// Tells the backend that a session starts on the device (op "pss": token.devId.check).
	/// </summary>
	public void PlayerSessionStart(string devId, GarvaRoRes cbfn)
	{
		sessionDevId = devId;
		Enqueue(OP_SESSION_START, true, delegate(string token)
		{
			Post(OP_SESSION_START, token, StringUtil.EncodeTo64(devId));
		}, cbfn);
	}

	/// <summary>
	/// Tells the backend that the session started last ends (op "pse": token.devId.check).
	/// </summary>
	public void PlayerSessionEnd()
	{
		string devId = sessionDevId ?? SystemInfo.deviceUniqueIdentifier;
		sessionDevId = null;
		Enqueue(OP_SESSION_END, true, delegate(string token)
		{
			Post(OP_SESSION_END, token, StringUtil.EncodeTo64(devId));
		}, null);
	}

	/// <summary>
	/// Sends the player's stats: the install and first purchase dates (Unix seconds, 0 for none),
	/// a purchase in dollars and offer-wall earnings (op "pas":
	/// token.playerId.installDate.firstBuyDate.priceUSD.tapjoyValue.check).
	/// </summary>
	public void AddPlayerStat(string playerId, int installDate, int firstBuyDate, int priceUSD, int tapjoyValue, GarvaRoRes cbfn)
	{
		Enqueue(OP_PLAYER_STATS, true, delegate(string token)
		{
			Post(OP_PLAYER_STATS, token,
			     StringUtil.EncodeTo64(playerId),
			     installDate.ToString(CultureInfo.InvariantCulture),
			     firstBuyDate.ToString(CultureInfo.InvariantCulture),
			     priceUSD.ToString(CultureInfo.InvariantCulture),
			     tapjoyValue.ToString(CultureInfo.InvariantCulture));
		}, cbfn);
	}
	#endregion

	private void EnqueueVar(bool insert, string devId, string varName, string varParam1, string varParam2, string varParam3, GarvaRoRes cbfn)
	{
		string name = insert ? "pivar" : "puvar";
		if (varParam1 == null)
		{
			// The command sends nothing and never answers without a first value.
			Debug.LogError("[PlayerInfoManager] " + name + ": the variable " + varName + " has no value");
			if (cbfn != null)
			{
				cbfn(false, "The variable has no value");
			}
			return;
		}

		Enqueue(name, false, delegate(string token)
		{
			if (insert)
			{
				CmdPlayerInsertVar.InsertVar(devId ?? string.Empty, varName ?? string.Empty, varParam1, varParam2, varParam3, OnAnswer);
			}
			else
			{
				CmdPlayerInsertVar.UpdateVar(devId ?? string.Empty, varName ?? string.Empty, varParam1, varParam2, varParam3, OnAnswer);
			}
		}, cbfn);
	}

	private void Enqueue(string name, bool needsToken, Action<string> send, GarvaRoRes cbfn)
	{
		queue.Enqueue(new Request(name, needsToken, send, cbfn));
	}

	void Update()
	{
		CmdGetToken.Update();
		CmdPlayerInfoAdd.Update();
		CmdDevInfoAdd.Update();
		CmdPlayerItemBuy.Update();
		CmdPlayerInsertVar.Update();
		UpdatePost();

		if (current == null)
		{
			if (queue.Count == 0)
			{
				return;
			}

			current = queue.Dequeue();
			state = State.IDLE;
			nextTry = Time.realtimeSinceStartup;
		}

		if (state != State.IDLE || Time.realtimeSinceStartup < nextTry)
		{
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			nextTry = Time.realtimeSinceStartup + OFFLINE_WAIT;
			return;
		}

		if (GarvaRoInfo.Instance == null)
		{
			Finish(false, "The backend's address is not set");
			return;
		}

		if (current.needsToken)
		{
			state = State.WAITING_TOKEN;
			CmdGetToken.GetToken(SystemInfo.deviceUniqueIdentifier, OnToken);
		}
		else
		{
			state = State.SENT;
			current.send(null);
		}
	}

	private void OnToken(bool res, string token)
	{
		if (current == null || state != State.WAITING_TOKEN)
		{
			return;
		}

		if (!res)
		{
			OnAnswer(false, token);
			return;
		}

		state = State.SENT;
		current.send(token);
	}

	/// <summary>
	/// Posts one of the requests that have no command of their own.
	/// </summary>
	private void Post(string op, string token, params string[] fields)
	{
		string[] data = new string[fields.Length + 1];
		data[0] = token;
		fields.CopyTo(data, 1);

		www = CmdGetToken.Post(op, CmdGetToken.SignedData(data));
		if (www == null)
		{
			OnAnswer(false, "The backend's address is not set");
			return;
		}

		wwwOp = op;
		accumTime = 0.0f;
		lastTime = Time.realtimeSinceStartup;
	}

	private void UpdatePost()
	{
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
			bool res = CmdGetToken.ReadAnswer(request, wwwOp, out str);
			OnAnswer(res, str);
		}
		else
		{
			accumTime += deltaTime;
			if (accumTime > CmdGetToken.Timeout())
			{
				www.Dispose();
				www = null;
				OnAnswer(false, "Command timeout");
			}
		}
	}

	/// <summary>
	/// The answer of the current request: kept to be sent again when the device went offline,
	/// else reported.
	/// </summary>
	private void OnAnswer(bool res, string str)
	{
		if (current == null)
		{
			return;
		}

		if (!res && Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log(string.Format("[PlayerInfoManager] {0} failed while offline, it is sent again later: {1}", current.name, str));
			state = State.IDLE;
			nextTry = Time.realtimeSinceStartup + OFFLINE_WAIT;
			return;
		}

		Finish(res, str);
	}

	private void Finish(bool res, string str)
	{
		// Cleared before the callback, which may queue the next request.
		Request request = current;
		current = null;
		state = State.IDLE;

		if (!res)
		{
			Debug.Log(string.Format("[PlayerInfoManager] {0} failed: {1}", request.name, str));
		}

		if (request.cb != null)
		{
			request.cb(res, str);
		}
	}
}
