using System;
using System.Collections.Generic;
using UnityEngine;
using FredMob;

/// <summary>
/// Manages the Player/Dev generic information.
/// </summary>
public class SolnoLioPlayerInfoManager : MonoBehaviour
{
	/// <summary>
	/// Max attempts value.
	/// </summary>
	private const int MAX_ATTEMPS = 3;

	/// <summary>
	/// Wait time between attempts.
	/// </summary>
	private const float WAIT_TIME_BETWEEN_ATTEMPS = 2.0f;
	public static SolnoLioPlayerInfoManager Instance;
	
	/// <summary>
	/// Commands type.
	/// </summary>
	private enum Cmd
	{
		NONE				= 0,
		GET_TOKEN			= 1,
		ADD_PLAYER_INFO		= 2,
		ADD_DEV_INFO		= 3,
		ITEM_BUY			= 4,
		VC_BUY				= 5,
		INSERT_VAR			= 6,
		UPDATE_VAR			= 7,
		SESSION_START		= 8,
		ADD_PLAYER_STATS	= 9,
	};
	
	/// <summary>
	/// Common cmd param type.
	/// </summary>
	private class CmdParamCommon
	{
		public Cmd cmd;
		public string devId;
		public int attempt;
		
		public CmdParamCommon(Cmd cmd)
		{
			this.cmd = cmd;
			this.devId = "unknown";
			this.attempt = 0;
		}
		
		public CmdParamCommon(Cmd cmd, string devId)
		{
			this.cmd = cmd;
			this.devId = devId;
			this.attempt = 0;
		}
	};
	
	/// <summary>
	/// Cmd param type specific to ADD_PLAYER_INFO command.
	/// </summary>
	private class CmdParamAddInfo : CmdParamCommon
	{
		public string playerId;
		public string playerName;
		public string playerUserName;
		public bool isMale;
		public DateTime birthdate;
		public string email;
		public string location;
		public string locId;
		
		public CmdParamAddInfo(string playerId, string devId, string playerName, string playerUserName, bool isMale, DateTime birthdate, string email, string location, string locId)
			: base(Cmd.ADD_PLAYER_INFO, devId)
		{
			this.playerId = playerId;
			this.playerName = playerName;
			this.playerUserName = playerUserName;
			this.isMale = isMale;
			this.birthdate = birthdate;
			this.email = email;
			this.location = location;
			this.locId = locId;
		}
	};
	
	/// <summary>
	/// Cmd param type specific to ADD_PLAYER_STATS command.
	/// </summary>
	private class CmdParamAddStats : CmdParamCommon
	{
		public string playerId;
		public int installDate;
		public int firstBuyDate;
		public int priceUSD;
		public int tapjoyValue;
		
		public CmdParamAddStats(string playerId
			                    , int installDate
			                    , int firstBuyDate
			                    , int priceUSD
			                    , int tapjoyValue)
			: base(Cmd.ADD_PLAYER_STATS)
		{
			this.playerId = playerId;
			this.installDate = installDate;
			this.firstBuyDate = firstBuyDate;
			this.priceUSD = priceUSD;
			this.tapjoyValue = tapjoyValue;
		}
	};
	
	/// <summary>
	/// Cmd param type specific to ADD_DEV_INFO command.
	/// </summary>
	private class CmdParamDevInfo : CmdParamCommon
	{
		public string platformName;
		public string modelName;
		public string soVersion;
		
		public CmdParamDevInfo(string devId, string platformName, string modelName, string soVersion) : base(Cmd.ADD_DEV_INFO, devId)
		{
			this.devId = devId;
			this.platformName = platformName;
			this.modelName = modelName;
			this.soVersion = soVersion;
		}
	};
	
	/// <summary>
	/// Cmd param type specific to ITEM_BUY command.
	/// </summary>
	private class CmdParamItemBuy : CmdParamCommon
	{
		public int itemId;
		public int skPrice;
		
		public CmdParamItemBuy(string devId, int itemId, int skPrice) : base(Cmd.ITEM_BUY, devId)
		{
			this.devId = devId;
			this.itemId = itemId;
			this.skPrice = skPrice;
		}
	};
	
	/// <summary>
	/// Cmd param type specific to VC_BUY command.
	/// </summary>
	private class CmdParamVKBuy : CmdParamCommon
	{
		public int itemId;
		public float price;
		
		public CmdParamVKBuy(string devId, int itemId, float price) : base(Cmd.VC_BUY, devId)
		{
			this.devId = devId;
			this.itemId = itemId;
			this.price = price;
		}
	};
	
	/// <summary>
	/// Cmd param type specific to INSERT_VAR command.
	/// </summary>
	private class CmdParamInsertVar : CmdParamCommon
	{
		public string varName;
		public string param1;
		public string param2;
		public string param3;
		
		public CmdParamInsertVar(string devId, string varName, string param1, string param2, string param3) : base(Cmd.INSERT_VAR, devId)
		{
			this.devId = devId;
			this.varName = varName;
			this.param1 = param1;
			this.param2 = param2;
			this.param3 = param3;
		}
	};
	
	/// <summary>
	/// Cmd param type specific to UPDATE_VAR command.
	/// </summary>
	private class CmdParamUpdateVar : CmdParamCommon
	{
		public string varName;
		public string param1;
		public string param2;
		public string param3;
		
		public CmdParamUpdateVar(string devId, string varName, string param1, string param2, string param3) : base(Cmd.UPDATE_VAR, devId)
		{
			this.devId = devId;
			this.varName = varName;
			this.param1 = param1;
			this.param2 = param2;
			this.param3 = param3;
		}
	};
	
	/// <summary>
	/// Unity event. Initialize monobehaviour.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		DontDestroyOnLoad(this);
		
		SolnoLioConfig bc = GetComponent<SolnoLioConfig>() as SolnoLioConfig;

		SolnoLioStatSystemType solnoLioStatSystemType = SolnoLioStatSystemType.NONE;

		if (Application.isEditor)
		{
			solnoLioStatSystemType = bc.statEditor;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			solnoLioStatSystemType = bc.statIOS;
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			solnoLioStatSystemType = bc.statAndroid;
		}

		if (solnoLioStatSystemType == SolnoLioStatSystemType.NONE)
		{
			Debug.Log("[SolnoLio] SolnoLioPlayerInfoManager it is disabled");

			isEnabled = false;
		}
	}
	
	/// <summary>
	/// Command finished handler.
	/// </summary>
	/// <param name='res'>The command result. true/false </param>
	/// <param name='str'>if result is false it will contains the error description, reason.</param>
	private void onCmdFinish(bool res, string str)
	{
		if (!res)
		{
			if (curCmd != null)
			{
				curCmd.attempt++;
				
				if (curCmd.attempt > MAX_ATTEMPS)
				{
					Debug.Log(String.Format("[SolnoLio] Cmd: {0} exceeds the number of attemps. It will be removed from queue. Last error: {1}", curCmd.cmd, str));
					curCmd = null;
					UnqueueCommand();
				}
				else
				{
					Invoke("processCommand", WAIT_TIME_BETWEEN_ATTEMPS);
				}
			}
		}
		else if (cmdQueue.Count > 0)
		{
			curCmd = cmdQueue.Dequeue();
			processCommand();
		}
		else
		{
			Debug.Log(String.Format("[SolnoLio] No more commands to process."));
			curCmd = null;
		}
	}
	
	/// <summary>
	/// Processes the command from the queue.
	/// </summary>
	private void processCommand()
	{
		if (curCmd != null)
		{
			switch (curCmd.cmd)
			{
			case Cmd.ADD_PLAYER_INFO:
				CmdParamAddInfo cmdParamInfo = curCmd as CmdParamAddInfo;
				PlayerInfoManager.Instance.AddPlayerInfo(cmdParamInfo.playerId, cmdParamInfo.devId, cmdParamInfo.playerName, cmdParamInfo.playerUserName
				                                         , cmdParamInfo.isMale, cmdParamInfo.birthdate, cmdParamInfo.email, cmdParamInfo.location, cmdParamInfo.locId
				                                         , new GarvaRoRes(onCmdFinish));
				break;
				
			case Cmd.ADD_DEV_INFO:
				CmdParamDevInfo cmdParamDev = curCmd as CmdParamDevInfo;
				PlayerInfoManager.Instance.AddDevInfo(cmdParamDev.devId, cmdParamDev.platformName, cmdParamDev.modelName, cmdParamDev.soVersion, new GarvaRoRes(onCmdFinish));
				break;
				
			case Cmd.ITEM_BUY:
				CmdParamItemBuy cmdParamItemBuy = curCmd as CmdParamItemBuy;
				PlayerInfoManager.Instance.AddItemBuyInfo(cmdParamItemBuy.devId, cmdParamItemBuy.itemId, cmdParamItemBuy.skPrice, new GarvaRoRes(onCmdFinish));
				break;
				
			case Cmd.VC_BUY:
				CmdParamVKBuy cmdParamVKBuy = curCmd as CmdParamVKBuy;
				PlayerInfoManager.Instance.AddVirtualCurrencyBuyInfo(cmdParamVKBuy.devId, cmdParamVKBuy.itemId, cmdParamVKBuy.price, new GarvaRoRes(onCmdFinish));
				break;
				
			case Cmd.INSERT_VAR:
				CmdParamInsertVar cmdParamInsert = curCmd as CmdParamInsertVar;
				PlayerInfoManager.Instance.InsertVar(cmdParamInsert.devId, cmdParamInsert.varName, cmdParamInsert.param1, cmdParamInsert.param2, cmdParamInsert.param3, new GarvaRoRes(onCmdFinish));
				break;

			case Cmd.UPDATE_VAR:
				CmdParamUpdateVar cmdParamUpdate = curCmd as CmdParamUpdateVar;
				PlayerInfoManager.Instance.UpdateVar(cmdParamUpdate.devId, cmdParamUpdate.varName, cmdParamUpdate.param1, cmdParamUpdate.param2, cmdParamUpdate.param3, new GarvaRoRes(onCmdFinish));
				break;
				
			case Cmd.SESSION_START:
				PlayerInfoManager.Instance.PlayerSessionStart(curCmd.devId, new GarvaRoRes(onCmdFinish));
				break;

			case Cmd.ADD_PLAYER_STATS:
				CmdParamAddStats cmdParamStats = curCmd as CmdParamAddStats;
				PlayerInfoManager.Instance.AddPlayerStat(cmdParamStats.playerId
				                                         , cmdParamStats.installDate
				                                         , cmdParamStats.firstBuyDate
				                                         , cmdParamStats.priceUSD
				                                         , cmdParamStats.tapjoyValue
				                                         , new GarvaRoRes(onCmdFinish));
				break;
			}
		}
	}

	/// <summary>
	/// Unqueues next command.
	/// </summary>
	private void UnqueueCommand()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (cmdQueue.Count > 0)
			{
				curCmd = cmdQueue.Dequeue();
				processCommand();
			}
			else
			{
				curCmd = null;
			}
		}
	}
	
	// Outside CMDs
	/// <summary>
	/// Add Player's Facebook info to queue (database).
	/// </summary>
	/// <param name='playerId'>Facebook ID.</param>
	/// <param name='devId'>Device's ID.</param>
	/// <param name='playerName'>Player's first and last names.</param>
	/// <param name='isMale'>Is player a male?</param>
	/// <param name='birthdate'>Player's birthday.</param>
	/// <param name='email'>Player's email.</param>
	/// <param name='location'>Location.</param>
	/// <param name='locId'>Location Id.</param>
	public void AddPlayerInfo(string playerId
		                        , string devId
		                        , string playerName
		                        , string playerUserName
		                        , bool isMale
		                        , DateTime birthdate
		                        , string email
		                        , string location
		                        , string locId)
	{
		if (!isEnabled)
		{
			return;
		}
		
		cmdQueue.Enqueue(new CmdParamAddInfo(playerId
		                                     , devId
		                                     , playerName
		                                     , playerUserName
		                                     , isMale
		                                     , birthdate
		                                     , email
		                                     , location
		                                     , locId));
		
		if (curCmd == null)
		{
			UnqueueCommand();
		}
	}

	/// <summary>
	/// Add Player's statistics.
	/// </summary>
	/// <param name='playerId'>Player's ID.</param>
	/// <param name='installDate'>Install date.</param>
	/// <param name='firstBuyDate'>First buy date.</param>
	/// <param name='priceUSD'>Price in USD.</param>
	/// <param name='tapjoyValue'>Tap joy value.</param>
	public void AddPlayerStats(string playerId
	                           , int installDate
	                           , int firstBuyDate
	                           , int priceUSD
	                           , int tapjoyValue)
	{
		if (!isEnabled)
		{
			return;
		}
		

		cmdQueue.Enqueue(new CmdParamAddStats(playerId, installDate, firstBuyDate, priceUSD, tapjoyValue));
		
		if (curCmd == null)
		{
			UnqueueCommand();
		}
	}


	/// <summary>
	/// Add Device info to queue (database)
	/// </summary>
	/// <param name='devId'>Dev Id.</param>
	/// <param name='platformName'>Platform name.</param>
	/// <param name='modelName'>Model name.</param>
	/// <param name='soVersion'>Operational Sytem version</param>
	public void AddDevInfo(string devId, string platformName, string modelName, string soVersion)
	{
		if (!isEnabled)
		{
			return;
		}
		
		cmdQueue.Enqueue(new CmdParamDevInfo(devId, platformName, modelName, soVersion));
		
		if (curCmd == null)
		{
			UnqueueCommand();
		}
	}
	
	/// <summary>
	/// Add item buy info to queue (database).
	/// This item was a in App Case item.
	/// </summary>
	/// <param name='devId'>Dev Id.</param>
	/// <param name='itemId'>Item Id.</param>
	/// <param name='skPrice'>Price on server knight\'s currency.</param>
	public void AddItemBuyInfo(string devId, int itemId, int skPrice)
	{
		if (!isEnabled)
		{
			return;
		}
		
		cmdQueue.Enqueue(new CmdParamItemBuy(devId, itemId, skPrice));
		
		if (curCmd == null)
		{
			UnqueueCommand();
		}
	}
	
	/// <summary>
	/// Add item bought using Virtual Currency info to queue (database).
	/// This item was bought using the virtual currency generate by playing.
	/// </summary>
	/// <param name='devId'>Dev Id.</param>
	/// <param name='vcItemId'>Item Id.</param>
	/// <param name='price'>Price on virtual currency.</param>
	public void AddVirtualCurrencyBuyInfo(string devId, int vcItemId, float price)
	{
		if (!isEnabled)
		{
			return;
		}
		
		cmdQueue.Enqueue(new CmdParamVKBuy(devId, vcItemId, price));
		
		if (curCmd == null)
		{
			UnqueueCommand();
		}
	}
	
	
	/// <summary>
	/// Insert Var info to queue (database).
	/// </summary>
	/// <param name='devId'>Dev Id.</param>
	/// <param name='varName'>Variable Name.</param>
	/// <param name='varParam1'>Variable Parameter 1st.</param>
	/// <param name='varParam2'>Variable Parameter 2nd.</param>
	/// <param name='varParam3'>Variable Parameter 3rd.</param>
	public void InsertVar(string devId, string varName, string varParam1, string varParam2, string varParam3)
	{
		if (!isEnabled)
		{
			return;
		}
		
		cmdQueue.Enqueue(new CmdParamInsertVar(devId, varName, varParam1, varParam2, varParam3));
		
		if (curCmd == null)
		{
			UnqueueCommand();
		}
	}

	/// <summary>
	/// Update Var info to queue (database).
	/// </summary>
	/// <param name='devId'>Dev Id.</param>
	/// <param name='varName'>Variable Name.</param>
	/// <param name='varParam1'>Variable Parameter 1st.</param>
	/// <param name='varParam2'>Variable Parameter 2nd.</param>
	/// <param name='varParam3'>Variable Parameter 3rd.</param>
	public void UpdateVar(string devId, string varName, string varParam1, string varParam2, string varParam3)
	{
		if (!isEnabled)
		{
			return;
		}
		
		cmdQueue.Enqueue(new CmdParamUpdateVar(devId, varName, varParam1, varParam2, varParam3));
		
		if (curCmd == null)
		{
			UnqueueCommand();
		}
	}

	/// <summary>
	/// Add Player Session's start info to queue (database).
	/// </summary>
	/// <param name='devId'>Dev Id.</param>
	public void PlayerSessionStart(string devId)
	{
		if (!isEnabled)
		{
			return;
		}
		
		cmdQueue.Enqueue(new CmdParamCommon(Cmd.SESSION_START, devId));
		
		if (curCmd == null)
		{
			UnqueueCommand();
		}
	}
	
	/// <summary>
	/// Add Player Session's end info to queue (database).
	/// </summary>
	public void PlayerSessionEnd()
	{
		if (!isEnabled)
		{
			return;
		}
		
		PlayerInfoManager.Instance.PlayerSessionEnd();
	}

	// Atributos Privados
	private CmdParamCommon curCmd;

	private Queue<CmdParamCommon> cmdQueue = new Queue<CmdParamCommon>();

	private bool isEnabled = true;
}
