/*
 * Holds the player's shared state (level, XP, cash, items, missions and completed mobs) as the
 * single instance its base class registers, and persists it to PlayerPrefs and to a cloud store.
 * Cash and item changes are also tallied in SoftCashAction, HardCashAction and ConsumableActions.
 * These tallies stay pending until a cloud write succeeds and ClearActions subtracts them. Local
 * saves run serialize, JSON, pack, local-key XOR and encode; loads run the same steps in reverse.
 * Cloud sync decodes the server copy with the server key and compares it with the serialized local
 * state. When the two differ it merges them, writes the result back and reports through the
 * callback given to Sync.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// GameData purpose is to store our game data (shared between all our game scripts)
/// </summary>
public class GameData : GameDataBase<GameData>
{
	public delegate void OnInventoryChange(int id);
	public delegate void OnPlayerMoneyChange(int money);
	/// <summary>
	/// Sync result callback: true only after the server write succeeds, false when offline, on a
	/// read, merge or write failure, or when local and server data compare equal.
	/// </summary>
	public delegate void OnWebDataStoreRes(bool result);
	
	public const int MAX_LEVEL = 50;
	public const int FIRST_LEVEL = 0;
	
	// Min and Max values for the player's bonus cap after XP.
	public const int MIN_BONUS_CAP = 2;
	public const int MAX_BONUS_CAP = 5;

	/// <summary>
	/// XOR masks for the two in-memory cash fields; see playerSoftCash and playerHardCash.
	/// </summary>
	private const int softCashEncryptionKey = 2894323;
	private const int hardCashEncryptionKey = 9759238;

	public int ConsecutiveDays = 0;
	public int Highscore = 0;
	public bool HighscoreSent = false;
	private int level = 0;
	private int versusSinglePlayerStage;
	/// <summary>
	/// Server XOR key; EncryptLocal also combines it with the device key to build the local key.
	/// </summary>
	private string encryptionKey;
	
	public int MissionsIteration = 0;
	/// <summary>
	/// Sized by SetActiveMissionsCount; each slot stays null until SetActiveMissionProgress fills
	/// it.
	/// </summary>
	public MissionProgress[] ActiveMissionProgress;

	public DateTime LastDailyReward = DateTime.MinValue;
	public DateTime LastTwitterDate = DateTime.MinValue;
	public DateTime LastFacebookDate = DateTime.MinValue;

	private int currentXP = 0;
	
	private OnWebDataStoreRes onWebDataStoreRes;
	
	/// <summary>
	/// Device part of the local key; when null, LocalEncryption fills it from the device identifier
	/// on first use.
	/// </summary>
	private string localEncryption;
	public List<ItemData> PurchasedItems = new List<ItemData>();
	/// <summary>
	/// serverSide and local carry the parsed server object and the serialized local object between
	/// the asynchronous sync callbacks, until the compare and merge steps use them.
	/// </summary>
	private object serverSide;
	private object local;
	/// <summary>
	/// Snapshot of each ConsumableAction.Count taken when a write starts. After the write succeeds,
	/// ClearActions subtracts it, so changes made in the meantime stay pending.
	/// </summary>
	private Dictionary<int, int> lastConsumableActions;
	/// <summary>
	/// Net item count changes per item id not yet written to the server: purchases add the
	/// difference from the old total, and ConsumeItem subtracts one.
	/// </summary>
	public Dictionary<int,ConsumableAction> ConsumableActions = new Dictionary<int,ConsumableAction>();
	/// <summary>
	/// Net cash changes since the last successful server write. The cash setters add to them and
	/// ClearActions resets them to 0.
	/// </summary>
	public CashAction SoftCashAction = new CashAction(0);
	public CashAction HardCashAction = new CashAction(0);
	public XPAction XPAction = new XPAction(0);
	public int BonusCap = MIN_BONUS_CAP;
	private float percent = 1f;

	/// <summary>
	/// The base constructor runs first and registers this object as Instance; passing null for
	/// localEncryption defers to the device identifier.
	/// </summary>
	public GameData(string encryptionKey, string localEncryption = null)
	{
		this.localEncryption = localEncryption;
		GzipStreamUtil.Init();
		this.encryptionKey = encryptionKey;
	}

    public event OnPlayerMoneyChange PlayerSoftCashChangeEvent;
    public event OnPlayerMoneyChange PlayerHardCashChangeEvent;
    public event OnInventoryChange InventoryChangeEvent;

    public int Level {
        get {
            return level;
        }
        // Clamps to FIRST_LEVEL..MAX_LEVEL, so setting 60 stores 50 and setting -3 stores 0.
        set {
            level = value;
            if (level > MAX_LEVEL)
            {
                level = MAX_LEVEL;
            }
            else if (level < FIRST_LEVEL)
            {
                level = FIRST_LEVEL;
            }
        }
    }

    public int VersusSinglePlayerStage {
        get {
            return versusSinglePlayerStage;
        }
        set {
            versusSinglePlayerStage = value;
        }
    }

    public float Percent {
        get {
            return percent;
        }
        set {
            percent = value;
        }
    }

	// Player Money properties
	private int encryptedPlayerSoftCash = softCashEncryptionKey;
    /// <summary>
    /// The value is stored XOR-ed with softCashEncryptionKey and decoded on read. The backing field
    /// starts equal to the key, so the value starts at 0 because k ^ k is 0.
    /// </summary>
    private int playerSoftCash {
		get {
			return (int)(encryptedPlayerSoftCash ^ softCashEncryptionKey);
		}
		set {
			encryptedPlayerSoftCash = (int)(value ^ softCashEncryptionKey);
		}
	}

	/// <summary>
	/// Starts equal to the key so playerHardCash first reads 0 (k ^ k is 0).
	/// </summary>
	private int encryptedPlayerHardCash = hardCashEncryptionKey;
    private int playerHardCash {
		get {
			return (int)(encryptedPlayerHardCash ^ hardCashEncryptionKey);
		}
		set {
			encryptedPlayerHardCash = (int)(value ^ hardCashEncryptionKey);
		}
	}

	public List<CompletedMob> CompletedMobs = new List<CompletedMob>();
	public List<int> CompletedMissions = new List<int>();
	
	/// <summary>
	/// One owned item; AddItemsWithoutCounting reuses an existing entry with the same Id rather
	/// than adding a second one.
	/// </summary>
	public class ItemData
	{
		public int Id;
		public int Upgrade;
		public int Count;
	}
	
	public class MissionProgress
	{
		public int id;
		public int progress;
		public int difficulty;
		public int iteration;
		public float percent;
	}
	
	public class CompletedMob
	{
		public bool removed;
		public int end;
		public int id;
	}

	/// <summary>
	/// Falls back to SystemInfo.deviceUniqueIdentifier and caches it, so the local key depends on
	/// this device unless a value was passed to the constructor.
	/// </summary>
	private string LocalEncryption
	{
		get
		{
			if (localEncryption == null)
			{
				localEncryption = SystemInfo.deviceUniqueIdentifier;
			}
			return localEncryption;
		}
	}

	public int GetHighscore()
	{
		return Highscore;
	}
	
	public void SetHighscore(int score)
	{
		Highscore = score;
	}

	public void ClearCompletedMobs()
	{
		CompletedMobs.Clear();
	}

	/// <summary>
	/// Looks the id up and updates that record in place, so repeated calls for one id don't add
	/// duplicates.
	/// </summary>
	public void AddOrUpdateCompletedMob(int id, int end, bool removed)
	{
		CompletedMob mob = GetCompletedMob(id);
		
		if (mob == null)
		{
			mob = new CompletedMob();
			
			mob.id = id;
			mob.end = end;
			mob.removed = removed;
			
			CompletedMobs.Add(mob);
		}
		else
		{
			mob.removed = removed;
			mob.end = end;
		}
	}
	
	private bool IsMobAlreadyCompleted(int id)
	{
		return GetCompletedMob(id) != null;
	}
	
	/// <summary>
	/// Linear search returning the first mob with this id, or null.
	/// </summary>
	private CompletedMob GetCompletedMob(int id)
	{
		foreach (CompletedMob mob in CompletedMobs)
		{
			if (mob.id == id)
			{
				return mob;
			}
		}
		return null;
	}
	
	
	public int[] GetCompletedMissions()
	{
		return CompletedMissions.ToArray();
	}
	
	
	/// <summary>
	/// Replaces the whole list with the ids of the given missions and skips repeated ids.
	/// </summary>
	public void SetCompletedMissions(Mission[] completedMissions)
	{
		CompletedMissions.Clear();

        foreach (Mission mission in completedMissions)
		{
			if (!CompletedMissions.Contains(mission.id))
			{
				CompletedMissions.Add(mission.id);
			}
		}
	}
	
	/// <summary>
	/// Adds the id once; a second call with the same id does nothing.
	/// </summary>
	public void SetMissionComplete(int id)
	{
		if (!CompletedMissions.Contains(id))
		{
			CompletedMissions.Add(id);
		}
	}
	
	/// <summary>
	/// Allocates a fresh array, discarding all earlier progress; every slot is null until it is
	/// set.
	/// </summary>
	public void SetActiveMissionsCount(int count)
	{
		ActiveMissionProgress = new MissionProgress[count];
	}

	public void SetActiveMissionProgress(int idx, int missionId, int difficulty, int iteration, int progress, float percent)
	{
		// Out-of-range indexes, and calls made before SetActiveMissionsCount, are silently
		// ignored.
		if (ActiveMissionProgress != null && idx >= 0 && idx < ActiveMissionProgress.Length)
		{
			ActiveMissionProgress[idx] = new MissionProgress();
			ActiveMissionProgress[idx].id = missionId;
			ActiveMissionProgress[idx].difficulty = difficulty;
			ActiveMissionProgress[idx].iteration = iteration;
			ActiveMissionProgress[idx].progress = progress;
			ActiveMissionProgress[idx].percent = percent;
		}
	}
	
	public void SetActiveMissionProgress(int idx, Mission mission)
	{
		if (ActiveMissionProgress != null && idx >= 0 && idx < ActiveMissionProgress.Length)
		{
			ActiveMissionProgress[idx] = new MissionProgress();
			ActiveMissionProgress[idx].id = mission.id;
			ActiveMissionProgress[idx].difficulty = mission.difficulty;
			ActiveMissionProgress[idx].iteration = mission.iteration;
			ActiveMissionProgress[idx].progress = mission.progress;
            // Percent is progress divided by ParameterAmount, so 3 of 10 gives 0.3. When
            // ParameterAmount is 0, percent stays at its default 0, since dividing by 0 would give
            // infinity or NaN.
            if (mission.ParameterAmount != 0) { ActiveMissionProgress[idx].percent = (float)mission.progress/(float)mission.ParameterAmount; }
		}
	}
	
	public MissionProgress[] GetActiveMissionProgress()
	{
		return ActiveMissionProgress;
	}
	
	/// <summary>
	/// Returns null for an out-of-range index, before SetActiveMissionsCount, or for a slot never
	/// filled.
	/// </summary>
	public MissionProgress GetActiveMissionsProgress(int idx)
	{
		if (ActiveMissionProgress != null && idx >= 0 && idx < ActiveMissionProgress.Length)
		{
			return ActiveMissionProgress[idx];
		}
		return null;
	}
	
	public int CurrentXP
	{
		get { return currentXP; }
		set { currentXP = value; }
	}
	
	public int PlayerSoftCash 
	{
		get {
			return (int)playerSoftCash;
		}
		// Clamps negatives to 0, adds the change to SoftCashAction, stores the value and fires
		// PlayerSoftCashChangeEvent. Going from 100 to 70 adds -30; setting -5 from 100 stores 0
		// and adds -100.
		set {
			int newSoftCash = value;
			if(newSoftCash < 0) {
				newSoftCash = 0;
			}
			// The delta has to be taken here, because SetPlayerSoftCash overwrites the value it is
			// measured from.
			SoftCashAction.Cash += (newSoftCash - PlayerSoftCash);
			SetPlayerSoftCash(newSoftCash);
		}
	}
	
	/// <summary>
	/// Stores the value as given, with no clamp and no change tracking, then fires the event.
	/// </summary>
	public void SetPlayerSoftCash(int money)
	{
		playerSoftCash = money;
		
		SendPlayerSoftCashEvent();
	}
	
	/// <summary>
	/// Applies the same clamp and tracking as the PlayerSoftCash setter but fires no event;
	/// SendPlayerSoftCashEvent can notify listeners afterwards.
	/// </summary>
	public void SetPlayerSoftCashWithoutEvent(int money)
	{
		int newMoney = money;
		if(newMoney < 0) {
			newMoney = 0;
		}
		SoftCashAction.Cash += (newMoney - PlayerSoftCash);
		
		playerSoftCash = newMoney;
	}
	
	public void SendPlayerSoftCashEvent()
	{
		if (PlayerSoftCashChangeEvent != null)
		{
			PlayerSoftCashChangeEvent((int)playerSoftCash);
		}		
	}
	
	public int PlayerHardCash 
	{
		get {
			return (int)playerHardCash;
		}
		// Mirrors the soft cash setter: clamps at 0, adds the delta to HardCashAction before
		// storing, then fires PlayerHardCashChangeEvent.
		set {
			int newHardCash = value;
            if (newHardCash < 0) {
                newHardCash = 0;
			}
			HardCashAction.Cash += (newHardCash - PlayerHardCash);
			
			SetPlayerHardCash(newHardCash);
		}
	}
	
	/// <summary>
	/// Like SetPlayerSoftCash, this applies no clamp and no change tracking.
	/// </summary>
	public void SetPlayerHardCash(int money)
	{
		playerHardCash = money;
		
		SendPlayerHardCashEvent();
	}

	public void SetPlayerHardCashWithoutEvent(int money)
	{
		int newMoney = money;
        if (newMoney < 0) {
            newMoney = 0;
		}
		HardCashAction.Cash += (newMoney - PlayerHardCash);
		
		playerHardCash = newMoney;
	}
	
	public void SendPlayerHardCashEvent()
	{
		if (PlayerHardCashChangeEvent != null)
		{
			PlayerHardCashChangeEvent((int)playerHardCash);
		}		
	}
	
	/// <summary>
	/// Clamps from above only: 7 becomes MAX_BONUS_CAP (5), while 1 stays 1.
	/// </summary>
	public void SetBonusCap(int bonusCap)
	{
		// Update bonus cap but make sure it's within the min/max bounds.
		BonusCap = bonusCap;
		if(BonusCap > MAX_BONUS_CAP)
			BonusCap = MAX_BONUS_CAP;
		
		// Don't care about min cap since it's being set at load...
	}
	
	/// <summary>
	/// Sets the item's total rather than adding to it, and records the difference from the old
	/// total as a pending change; owning 3 and passing 5 records +2. With count 0 or less, the item
	/// is still overwritten but nothing is recorded.
	/// </summary>
	public void AddItemWithoutEvent(int id, int upgrades, int count)
	{
		ItemData item = GetItem(id);
		// The difference has to be read before AddItemsWithoutCounting overwrites item.Count.
		int diff = count;
		if(item != null)
		{
			diff -= item.Count;
		}
		
		AddItemsWithoutCounting(id, upgrades, count);
		
		// if total is positive, it's a purchase, otherwise, it's a consume
        if (count > 0) {
            if (!ConsumableActions.ContainsKey(id)) {
                ConsumableActions[id] = new ConsumableAction(id, diff);
            }
            else {
                ConsumableActions[id].Count += diff;
            }
        }
	}

	/// <summary>
	/// Creates the entry if it is missing, then overwrites Upgrade and Count with the given values.
	/// </summary>
	public void AddItemsWithoutCounting(int id, int upgrades, int count)
	{
		ItemData item = GetItem(id);
		
		if(item == null)
		{
			item = new ItemData();
			PurchasedItems.Add(item);
		}

		item.Id = id;
		item.Upgrade = upgrades;
		item.Count = count;
	}

    /// <summary>
    /// Does the same as AddItemWithoutEvent, then raises InventoryChangeEvent with the id.
    /// </summary>
    public void PurchaseItem(int id, int upgrades, int count)
	{
		AddItemWithoutEvent(id, upgrades, count);
		
		if (InventoryChangeEvent != null)
		{
			InventoryChangeEvent(id);
		}
	}
	
	/// <summary>
	/// Decrements the count, floored at 0, and records -1 as a pending change. An unknown id
	/// changes nothing but still raises InventoryChangeEvent and returns 0.
	/// </summary>
	public int ConsumeItem(int id)
	{
		ItemData item = GetItem(id);
		int count = 0;
		if(item != null)
		{
			count = item.Count - 1;
			
			if(count < 0)
			{
				count = 0;
			}
			
			item.Count = count;
			
			if(!ConsumableActions.ContainsKey(id))
			{
				ConsumableActions[id] = new ConsumableAction(id, -1);
			}
			else
			{
				ConsumableActions[id].Count--;
			}
		}
		if (InventoryChangeEvent != null)
		{
			InventoryChangeEvent(id);
		}
		
		return count;
	}

	public int GetItemUpgrades(int id)
	{
		ItemData item = GetItem(id);
		if(item != null)
		{
			return item.Upgrade;
		}
		
		return 0;
	}
	
	public int GetItemCount(int id)
	{
		ItemData item = GetItem(id);
		if(item != null)
		{
			return item.Count;
		}
		
		return 0;
	}
	
	/// <summary>
	/// True whenever an entry exists, even one whose Count has dropped to 0.
	/// </summary>
	public bool IsItemPurchased(int id)
	{
		return GetItem(id) != null;
	}
	
	/// <summary>
	/// Linear search where the first entry with a matching Id wins; returns null if none matches.
	/// </summary>
	public ItemData GetItem(int id)
	{
		foreach(ItemData item in PurchasedItems)
		{
			if(item.Id == id)
			{
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Runs serialize, JSON encode, pack, local-key XOR and encode, each stage handing its result
	/// to the next through a callback, and any failure empties the base64 field. The value returned
	/// is whatever base64 holds when the chained Execute calls return.
	/// </summary>
	protected override string OnEncodeToBase64()
	{
		new GD_SerializeCommand(this, delegate(object serialized) {
			// Convert to JSON
			String json = MiniJSON.jsonEncode(serialized);

            // Pack JSON
            new GD_PackCommand(this, json, delegate(byte[] packed) {
                // Encrypt Local
                byte[] localEncrypted = EncryptLocal(packed);

                new GD_EncodeCommand(this, localEncrypted, OnEncodeSuccess, OnEncodeError).Execute();

            }, OnEncodeError).Execute();

            
		}, OnEncodeError).Execute();
		
		return base64;
	}
	
	/// <summary>
	/// Latest local encoding result: OnEncodeSuccess writes it, and OnEncodeError or OnDecodeError
	/// empty it.
	/// </summary>
	string base64 = string.Empty;
    private string serverJson = string.Empty;

	void OnEncodeSuccess(string base64)
	{
		this.base64 = base64;
	}

	void OnEncodeError(string error)
	{
		base64 = string.Empty;
	}
	
	
	/// <summary>
	/// Reverses OnEncodeToBase64 (decode, local-key XOR, unpack, JSON parse) and then hands the
	/// result to GD_DeserializeCommand with this object; errors only empty the base64 field.
	/// </summary>
	protected override void OnDecodeFromBase64(string base64)
	{
		// Decode
		new GD_DecodeCommand(this, base64, delegate (byte[] packed) {
			// Decrypt Local
			byte[] local = DecryptLocal(packed);
			
			// Unpack
			new GD_UnpackCommand(this, local, delegate(string json) {
				// Convert to JSON
				object serialized = MiniJSON.jsonDecode(json);
				
				// Deserialize
				new GD_DeserializeCommand(this, serialized, OnDeserializeSuccess, OnDecodeError).Execute();
				
			}, OnDecodeError).Execute();
			
		}, OnDecodeError).Execute();
	}
	
	private void OnDeserializeSuccess(GameData gd)
	{
	}
	
	private void OnDecodeError(string error)
	{
		base64 = string.Empty;
	}

	public void Save()
	{
        Save(false);
	}

    public void Save(bool force)
    {
        // Uses GameData_<id> when a social user id is present and GameData otherwise, so each
        // signed-in user gets a separate local save.
        string GameDataKey = "GameData";

        if (Social.localUser.id != null && Social.localUser.id != string.Empty)
        {
            GameDataKey = string.Format("GameData_{0}", Social.localUser.id);
        }

        PlayerPrefsWrapper.SetString(GameDataKey, EncodeToBase64());
    }

    /// <summary>
    /// Uses the same key rule as Save; a missing or empty entry leaves the current state untouched.
    /// </summary>
    public void Load()
    {
        string GameDataKey = "GameData";
        if (Social.localUser.id != null && Social.localUser.id != string.Empty)
        {
            GameDataKey = string.Format("GameData_{0}", Social.localUser.id);
        }

        string data = PlayerPrefsWrapper.GetString(GameDataKey, string.Empty);
        if (data != string.Empty)
        {
            DecodeFromBase64(data);
        }
    }

	/// <summary>
	/// Writes the local state to the server without reading or merging. The callback is cleared
	/// first, so no caller hears the result. A snapshot of pending item counts is also taken, so
	/// ClearActions can subtract exactly what was written.
	/// </summary>
	public void ForceWriteToServer()
	{
		onWebDataStoreRes = null;
		lastConsumableActions = new Dictionary<int, int>();
		foreach(ConsumableAction action in ConsumableActions.Values)
		{
			lastConsumableActions[action.Id] = action.Count;
		}
		new GD_SerializeCommand(this, OnSerializeFinalVersionSuccess, OnMergeError).Execute();
	}
	
	/// <summary>
	/// Starts the cloud round trip only when cloud use is configured and the network is reachable;
	/// otherwise it reports false at once.
	/// </summary>
	public void Sync(OnWebDataStoreRes onSync)
	{		
		onWebDataStoreRes = onSync;
		if (ConfigParams.Instance.useCloud && Application.internetReachability != NetworkReachability.NotReachable)
		{
			SolnoLioDataStore.ReadData(OnReadData);
		}
		else
		{
            if (onWebDataStoreRes != null)
            {
                onWebDataStoreRes(false);
            }
		}
	}

	/// <summary>
	/// Sends a server copy supplied directly as a base64 string through the same decode, compare,
	/// merge and write path. It keeps whatever callback the last Sync or ForceWriteToServer left.
	/// </summary>
	public void Sync(string playerGameData)
	{
		lastConsumableActions = new Dictionary<int, int>();
		foreach(ConsumableAction action in ConsumableActions.Values)
		{
			lastConsumableActions[action.Id] = action.Count;
		}
		new GD_DecodeCommand(this, playerGameData, OnDecodeServerSuccess, OnMergeError).Execute();
	}
	
	/// <summary>
	/// On success, an empty server copy leaves nothing to merge, so the local state is serialized
	/// and written as it is; otherwise the server copy is decoded and merged.
	/// </summary>
	private void OnReadData(bool res, string base64)
	{
		if(res)
		{
			// What is written now includes the pending consumable actions, so they are cleared once written
			lastConsumableActions = new Dictionary<int, int>();
			foreach(ConsumableAction action in ConsumableActions.Values)
			{
				lastConsumableActions[action.Id] = action.Count;
			}
			if(base64 == null || base64 == string.Empty)
			{
				new GD_SerializeCommand(this, OnSerializeFinalVersionSuccess, OnMergeError).Execute();
			}
			else
			{
				new GD_DecodeCommand(this, base64, OnDecodeServerSuccess, OnMergeError).Execute();
			}
		}
		else
		{
			// Failure is reported first. When the store says the key is missing,
			// ForceWriteToServer then clears the callback, so the caller hears only this false.
			if (onWebDataStoreRes != null)
			{
				onWebDataStoreRes(false);
			}
			// Key not found, force write to cloud
			if(base64 == "State key not found")
			{
				Debug.Log("Key not found, forcing writing to cloud...");
				ForceWriteToServer();
			}
		}
	}
	
	/// <summary>
	/// Server branch: decrypts with the server key, unpacks, then continues in
	/// OnUnpackServerSuccess.
	/// </summary>
	private void OnDecodeServerSuccess(byte[] packed)
	{
		// Decrypt Server
		byte[] server = DecryptServer(packed);
		
		// Unpack
		new GD_UnpackCommand(this, server, OnUnpackServerSuccess, OnMergeError).Execute();
	}
	
	private void OnUnpackServerSuccess(string json)
	{
		// Convert to JSON
		serverJson = json;
		// The parsed server object is kept in serverSide because the next callbacks receive only
		// the local side.
		serverSide = MiniJSON.jsonDecode(serverJson);
		new GD_SerializeCommand(this, OnSerializeLocalSuccess, OnMergeError).Execute();
	}
	
	private void OnSerializeLocalSuccess(object local)
	{
		this.local = local;
		new GD_CompareCommand(this, local, serverSide, OnCompareResult).Execute();
	}
	
	/// <summary>
	/// A false comparison leads to a merge. A true one ends the sync through OnMergeError, so the
	/// callback gets false and nothing is written or cleared.
	/// </summary>
	private void OnCompareResult(bool result)
	{
		// Compare Server and Local
		if(!result)
		{
			new GD_MergeCommand(this, serverSide, local, OnMergeSuccess, OnMergeError).Execute();
		}
		else
		{
			OnMergeError("OnSerializeLocalSuccess: No merge needed...");
		}
	}
	
	/// <summary>
	/// Once GD_DeserializeCommand succeeds, this instance is serialized again, and that result, not
	/// final itself, is what gets written.
	/// </summary>
	private void OnMergeSuccess(object final)
	{
		new GD_DeserializeCommand(this, final, OnDeserializeMergeSuccess, OnMergeError).Execute();
	}
	
	private void OnDeserializeMergeSuccess(GameData gd)
	{
		new GD_SerializeCommand(this, OnSerializeFinalVersionSuccess, OnMergeError).Execute();
	}
	
	/// <summary>
	/// Final write path shared by merged, empty-server and forced writes: JSON, pack, server-key
	/// XOR, encode, then upload.
	/// </summary>
	private void OnSerializeFinalVersionSuccess(object obj)
	{
		string readyToEncodeFinalVersionJson = MiniJSON.jsonEncode(obj);
		new GD_PackCommand(this, readyToEncodeFinalVersionJson, OnPackFinalSuccess, OnMergeError).Execute();
	}

	private void OnPackFinalSuccess(byte[] packed)
	{
		byte[] server = EncryptServer(packed);
		new GD_EncodeCommand(this, server, OnEncodeFinalSuccess, OnMergeError).Execute();
	}

	/// <summary>
	/// Cloud settings and reachability are checked again at the end of the chain; the upload passes
	/// true as its force flag.
	/// </summary>
	private void OnEncodeFinalSuccess(string base64)
	{
		if (ConfigParams.Instance.useCloud && Application.internetReachability != NetworkReachability.NotReachable)
		{
			SolnoLioDataStore.WriteData(
				base64, // ( final )
				true,   // Force
				OnWriteToServer
				);
		}
		else
		{
            if (onWebDataStoreRes != null)
            {
                onWebDataStoreRes(false);
            }
		}
	}

	/// <summary>
	/// Subtracts the snapshot from each pending item change, so changes made while the write was in
	/// flight stay pending. A snapshot of 3 against a current 5 leaves 2, while a count equal to
	/// its snapshot drops to 0 and the entry is removed. Cash tallies then reset to 0 and the state
	/// is saved locally.
	/// </summary>
	private void ClearActions()
	{
		if(lastConsumableActions != null)
		{
			foreach(int id in lastConsumableActions.Keys)
			{
				if(ConsumableActions.ContainsKey(id)) 
				{
					ConsumableActions[id].Count -= lastConsumableActions[id];
				}
			}
			// The dictionary is rebuilt rather than entries removed inside the loop, because a
			// Dictionary can't be modified while iterating its values.
			Dictionary<int,ConsumableAction> newConsumableActions = new Dictionary<int, ConsumableAction>();
			foreach(ConsumableAction action in ConsumableActions.Values)
			{
				if(action.Count != 0)
				{
					newConsumableActions[action.Id] = action;
				}
			}
			ConsumableActions = newConsumableActions;
		}
		SoftCashAction.Cash = 0;
		HardCashAction.Cash = 0;
		Save();
	}

	private void OnWriteToServer(bool res, string data)
	{
		if(res)
		{
			ClearActions();
			if(onWebDataStoreRes != null)
			{
				onWebDataStoreRes(true);
			}
		}
		else
		{
			if(onWebDataStoreRes != null)
			{
				onWebDataStoreRes(false);
			}
		}
	}
	
	/// <summary>
	/// Every failing step of the sync chain, and an equal comparison, report false through here.
	/// </summary>
	private void OnMergeError(string error)
	{
		if (onWebDataStoreRes != null)
		{
			onWebDataStoreRes(false);
		}
	}

	protected override byte[] EncryptServer(byte[] data)
	{
		return XOREncryption.Encrypt(data, encryptionKey);
	}
	
	protected override byte[] DecryptServer(byte[] data)
	{
		return XOREncryption.Decrypt(data, encryptionKey);
	}
	
	/// <summary>
	/// The local key is the server key XOR-encrypted with the device key, so it changes whenever
	/// either of them changes.
	/// </summary>
	protected override byte[] EncryptLocal(byte[] data)
	{
		string localEncryptionKey = XOREncryption.Encrypt(encryptionKey, LocalEncryption);
		
		return XOREncryption.Encrypt(data, localEncryptionKey);
    }
	
	/// <summary>
	/// Must derive the key exactly as EncryptLocal does, or saved data won't decode.
	/// </summary>
	protected override byte[] DecryptLocal(byte[] data)
	{
		string localEncryptionKey = XOREncryption.Encrypt(encryptionKey, LocalEncryption);
		
		return XOREncryption.Decrypt(data, localEncryptionKey);
    }
}
