/*
 * Combines a server copy and a local copy of saved game data, both given as Hashtables, into one
 * new Hashtable that is handed to the success callback. When both copies are present, OnExecute
 * runs one merge method per field in a fixed order, and each method writes its chosen value into
 * final. After that, any key still missing from final is copied from the server copy first and
 * then from the local copy. The merge methods also change the two input tables: they remove the
 * cash action keys and raise server mission progress in place. Any exception ends the merge, is
 * logged and is passed to the error callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GD_MergeCommand : GD_Command<GameData>
{
	private Hashtable server;
	private Hashtable local;
	/// <summary>
	/// Result table, new for each command. The merge methods fill it first and the fallback copy
	/// loops fill it after them.
	/// </summary>
	private Hashtable final;
	
	private Action<object> OnSuccess;
	private Action<string> OnError;
	
	public GD_MergeCommand(GameData gd, object server, object local, Action<object> onSuccess, Action<string> onError) : base(gd)
	{
		// Both inputs are cast with as, so an argument that is not a Hashtable becomes null and
		// that side is skipped.
		this.server = server as Hashtable;
		this.local = local as Hashtable;
		final = new Hashtable();
		OnSuccess = onSuccess;
		OnError = onError;
	}
	
	protected override void OnExecute(GameData gd)
	{	
        try
        {
			// The field rules apply only when both copies exist. With one side null the result is
			// just a copy of the other side, and with both null it is empty.
			if (server != null && local != null)
			{
				// Merge Soft Cash
				MergeSoftCash(ref final, local, server, gd);
				MergeHardCash(ref final, local, server, gd);
				MergeCompletedMissions(ref final, local, server, gd);
				MergeMissions(ref final, local, server, gd);
				MergeMissionsIteration(ref final, local, server, gd);
				MergeXP(ref final, local, server, gd);
				MergeHighscores(ref final, local, server, gd);
				MergePurchasedItems(ref final, local, server, gd);
				MergeTwitterDate(ref final, local, server, gd);
				MergeFacebookDate(ref final, local, server, gd);
				MergeLastDailyRewardDate(ref final, local, server, gd);
				MergeDailyRewardConsecutiveDays(ref final, local, server, gd);
				MergeBonusCap(ref final, local, server, gd);
				MergeCompletedMobs(ref final, local, server, gd);
				MergePercent(ref final, local, server, gd);
				MergeVersusSinglePlayerStage(ref final, local, server, gd);
            }
			// Fallback for keys that no merge method wrote. Server values go in first, so for such
			// keys the server beats local. Keys must be strings, otherwise the foreach cast throws
			// and the error path runs.
			if (server != null)
			{
				foreach (string key in server.Keys)
				{
					if (!final.ContainsKey(key))
					{
						final[key] = server[key];
					}
				}
			}
			if (local != null)
			{
	            foreach (string key in local.Keys)
	            {
					if (!final.ContainsKey(key))
					{
						final[key] = local[key];
					}
	            }
			}
            // The callback runs inside the try, so an exception thrown by the callback is also
            // reported through OnError.
            if (OnSuccess != null)
            {
                OnSuccess(final);
            }
        }
        catch (Exception e)
        {
			Debug.LogError("[GD_MergeCommand] Error trying to merge: " + e.Message);
			if (OnError != null)
			{
				OnError(e.Message);
			}
        }
	}
	
	/// <summary>
	/// The local percent wins whenever it is present and is converted to float. Otherwise the
	/// fallback loop copies the server value unchanged.
	/// </summary>
	private void MergePercent(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
        if (local.ContainsKey("Percent"))
        {
            final["Percent"] = Convert.ToSingle(local["Percent"]);
        }
	}
	
	/// <summary>
	/// The pending soft cash change is read from the local copy only, and is 0 when absent.
	/// MergeCash applies it, and then the action key is removed from all three tables so the
	/// fallback loops cannot copy it into the result.
	/// </summary>
	private void MergeSoftCash(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		int softCashAction = 0;
        if (local.ContainsKey("PlayerSoftCashAction"))
        {
            softCashAction = Convert.ToInt32(local["PlayerSoftCashAction"]);
        }
		
        MergeCash(ref final, local, server, softCashAction, "PlayerSoftCash");
        local.Remove("PlayerSoftCashAction");
        server.Remove("PlayerSoftCashAction");
        final.Remove("PlayerSoftCashAction");
	}
	
	/// <summary>
	/// Same steps as MergeSoftCash, applied to the hard cash field and its action key.
	/// </summary>
	private void MergeHardCash(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		int hardCashAction = 0;
        if (local.ContainsKey("PlayerHardCashAction"))
        {
            hardCashAction = Convert.ToInt32(local["PlayerHardCashAction"]);
        }
		
        MergeCash(ref final, local, server, hardCashAction, "PlayerHardCash");
        local.Remove("PlayerHardCashAction");
        server.Remove("PlayerHardCashAction");
        final.Remove("PlayerHardCashAction");
	}

	/// <summary>
	/// Takes the completed mission list from whichever copy is further along. A higher level wins,
	/// equal levels go to the higher XP, and a full tie goes to the server. A missing level or XP
	/// counts as 0 on that side. If the server wins but has no list, the local list is used. Ids
	/// are converted to int into a new ArrayList. Example: server at level 4 with 900 XP and local
	/// at level 5 with 0 XP gives the local list.
	/// </summary>
	private void MergeCompletedMissions(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		ArrayList completedMissions = new ArrayList();
		int serverXP = 0;
		int serverLevel = 0;
		int localXP = 0;
		int localLevel = 0;
		
		
		// we look for server xp/level falue
		if (server.ContainsKey("Level") && server.ContainsKey("CurrentXP"))
		{
			serverXP = Convert.ToInt32(server["CurrentXP"]);
			serverLevel = Convert.ToInt32(server["Level"]);
		}
		
		// we look for local xp/level falue
		if (local.ContainsKey("Level") && local.ContainsKey("CurrentXP"))
		{
			localXP = Convert.ToInt32(local["CurrentXP"]);
			localLevel = Convert.ToInt32(local["Level"]);
		}
		
		// if server level/xp greather or equals local and server has CompletedMissions
		if ((serverLevel > localLevel || (serverLevel == localLevel && serverXP >= localXP)) && server.ContainsKey("CompletedMissions"))
		{
			ArrayList serverMissions = server["CompletedMissions"] as ArrayList;
			
			for (int i = 0; i < serverMissions.Count; i++)
			{
				completedMissions.Add(Convert.ToInt32(serverMissions[i]));
			}
			
			final["CompletedMissions"] = completedMissions;
		}
		else
		{
			// otherwise we use the local completed missions instead of the server one
	        if (local.ContainsKey("CompletedMissions"))
	        {		            
				ArrayList localMissions = local["CompletedMissions"] as ArrayList;
				
				for (int i = 0; i < localMissions.Count; i++)
				{
					completedMissions.Add(Convert.ToInt32(localMissions[i]));
				}
				
				final["CompletedMissions"] = completedMissions;
	        }
		}
	}

	/// <summary>
	/// Uses the same level/XP comparison as MergeCompletedMissions to choose whose active missions
	/// to keep. When the server wins, each server mission is matched by id to a local one, and its
	/// progress and percent are raised to the local values when those are higher. The server
	/// mission tables are edited in place. Example: server id 7 with progress 2 and local id 7 with
	/// progress 5 gives progress 5.
	/// </summary>
	private void MergeMissions(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		int serverXP = 0;
		int serverLevel = 0;
		int localXP = 0;
		int localLevel = 0;
		
		
		// we look for server xp/level falue
		if (server.ContainsKey("Level") && server.ContainsKey("CurrentXP"))
		{
			serverXP = Convert.ToInt32(server["CurrentXP"]);
			serverLevel = Convert.ToInt32(server["Level"]);
		}
		
		// we look for local xp/level falue
		if (local.ContainsKey("Level") && local.ContainsKey("CurrentXP"))
		{
			localXP = Convert.ToInt32(local["CurrentXP"]);
			localLevel = Convert.ToInt32(local["Level"]);
		}
		
		// if server level/xp greather or equals local and server has ActiveMissions
		if ((serverLevel > localLevel || (serverLevel == localLevel && serverXP >= localXP)) && server.ContainsKey("ActiveMissions"))
		{
			ArrayList serverActiveMissions = server["ActiveMissions"] as ArrayList;
			ArrayList localActiveMissions = null;
			
	    	// we look for local mission falue
			if (local.ContainsKey("ActiveMissions"))
			{
				localActiveMissions = local["ActiveMissions"] as ArrayList;
			}
			
			for (int i = 0; i < serverActiveMissions.Count; i++)
			{
				if (localActiveMissions != null)
				{							
					for (int j = 0; j < localActiveMissions.Count; j++)
					{
						int localId = -1;
						int localProgress = 0;
						float localPercent = 0.0f;
						int serverId = -1;
						int serverProgress = 0;
						float serverPercent = 0.0f;
						
						// Each list entry is cast to Hashtable. An entry of another type throws
						// and aborts the whole merge.
						if (((Hashtable)localActiveMissions[j]).ContainsKey("id"))
						{
							localId = Convert.ToInt32(((Hashtable)localActiveMissions[j])["id"]);
						}
						if (((Hashtable)localActiveMissions[j]).ContainsKey("progress"))
						{
							localProgress = Convert.ToInt32(((Hashtable)localActiveMissions[j])["progress"]);
						}
						if (((Hashtable)localActiveMissions[j]).ContainsKey("percent"))
						{
							localPercent = Convert.ToSingle(((Hashtable)localActiveMissions[j])["percent"]);
						}

						if (((Hashtable)serverActiveMissions[i]).ContainsKey("id"))
						{
							serverId = Convert.ToInt32(((Hashtable)serverActiveMissions[i])["id"]);
						}
						if (((Hashtable)serverActiveMissions[i]).ContainsKey("progress"))
						{
							serverProgress = Convert.ToInt32(((Hashtable)serverActiveMissions[i])["progress"]);
						}
						if (((Hashtable)serverActiveMissions[i]).ContainsKey("percent"))
						{
							serverPercent = Convert.ToSingle(((Hashtable)serverActiveMissions[i])["percent"]);
						}
						
						// A missing id reads as -1 and never matches. The inner loop stops at the
						// first local mission with the same id.
						if (localId == serverId && localId != -1 && serverId != -1)
						{
							if (localProgress > serverProgress)
							{
								((Hashtable)serverActiveMissions[i])["progress"] = localProgress;
							}
							if (localPercent > serverPercent)
							{
								((Hashtable)serverActiveMissions[i])["percent"] = localPercent;
							}
							break;
						}
					}
				}
			}

			final["ActiveMissions"] = serverActiveMissions;
		}
		else
		{
			// otherwise we use the local active missions instead of the server one
	        if (local.ContainsKey("ActiveMissions"))
	        {		            
				ArrayList localMissions = local["ActiveMissions"] as ArrayList;
				final["ActiveMissions"] = localMissions;
	        }
		}
	}

	/// <summary>
	/// Takes the larger iteration, reading a missing value as -1. Only when neither copy holds a
	/// non-negative value does it start at 1. Example: local 3 with the server value missing gives
	/// 3, and both missing gives 1.
	/// </summary>
	private void MergeMissionsIteration(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		int localIteration = -1;
		int serverIteration = -1;

		// we look for local mission falue
		if (local.ContainsKey("MissionsIteration"))
		{
			localIteration = Convert.ToInt32(local["MissionsIteration"]);
		}
		
		// we look for server mission falue
		if (server.ContainsKey("MissionsIteration"))
		{
			serverIteration = Convert.ToInt32(server["MissionsIteration"]);
		}
		
		int iteration = Mathf.Max(localIteration, serverIteration);
		
		// first launch we start at iteration 1
		if (iteration < 0)
		{
			iteration = 1;
		}
		
		final["MissionsIteration"] = iteration;
	}
	
	/// <summary>
	/// Same max rule as MergeMissionsIteration, but the floor when no stage is stored is 0.
	/// </summary>
	private void MergeVersusSinglePlayerStage(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		int localStage = -1;
		int serverStage = -1;

		// we look for local stage falue
		if (local.ContainsKey("VersusSinglePlayerStage"))
		{
			localStage = Convert.ToInt32(local["VersusSinglePlayerStage"]);
		}
		
		// we look for server stage falue
		if (server.ContainsKey("VersusSinglePlayerStage"))
		{
			serverStage = Convert.ToInt32(server["VersusSinglePlayerStage"]);
		}
		
		int stage = Mathf.Max(localStage, serverStage);
		
		// first launch we start at stage 0
		if (stage < 0)
		{
			stage = 0;
		}
		
		final["VersusSinglePlayerStage"] = stage;
	}
	
	/// <summary>
	/// Level and XP are always written as a pair from one copy so they stay consistent. Equal level
	/// and equal XP keep the server pair. Nothing is written when the server lacks either key,
	/// which leaves both fields to the fallback loops.
	/// </summary>
	private void MergeXP(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		if (server.ContainsKey("CurrentXP") && server.ContainsKey("Level"))
		{
			int serverXP = Convert.ToInt32(server["CurrentXP"]);
			int serverLevel = Convert.ToInt32(server["Level"]);
			int localXP = Convert.ToInt32(local["CurrentXP"]);
			int localLevel = Convert.ToInt32(local["Level"]);
			
			// Use the one with the highest level.  If they are the same, use the one with the more XP.
			if(serverLevel > localLevel)
			{
				final["Level"] = serverLevel;
				final["CurrentXP"] = serverXP;
			}
			else if(localLevel > serverLevel)
			{
				final["Level"] = localLevel;
				final["CurrentXP"] = localXP;
			}
			else if(localXP > serverXP)
			{
				final["Level"] = localLevel;
				final["CurrentXP"] = localXP;
			}
			else
			{
				final["Level"] = serverLevel;
				final["CurrentXP"] = serverXP;
			}
		}
	}
	
	/// <summary>
	/// The local highscore is used whenever present, else the server value, else 0. It is not a
	/// maximum of the two. HighscoreSent comes only from local and defaults to false, and the cast
	/// requires it to be stored as a boxed bool.
	/// </summary>
	private void MergeHighscores(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		if(local.ContainsKey("Highscore"))
		{
			int localHighscore = Convert.ToInt32(local["Highscore"]);
			final["Highscore"] = localHighscore;
		}
		else
		{
			final["Highscore"] = server.ContainsKey("Highscore") ? Convert.ToInt32(server["Highscore"]) : 0;
		}
		
		if(local.ContainsKey("HighscoreSent"))
		{
			bool localHighscoreSent = (bool)local["HighscoreSent"];
			final["HighscoreSent"] = localHighscoreSent;
		}
		else
		{
			final["HighscoreSent"] = false;
		}
	}
	
	
	/// <summary>
	/// Builds a new list with server items first, then the items only the local copy has.
	/// serverPurchasedItems indexes those same item tables by int id, so changes made through it
	/// show up in items. Items without an id are dropped.
	/// </summary>
	private void MergePurchasedItems(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		ArrayList items = new ArrayList();
		Hashtable serverPurchasedItems = new Hashtable();
		
		if (server.ContainsKey("PurchasedItems"))
		{
			foreach (Hashtable serverItem in (ArrayList)server["PurchasedItems"])
			{
				if(serverItem.ContainsKey("id"))
				{
					Hashtable item = new Hashtable();
					item["id"] = Convert.ToInt32(serverItem["id"]);
					item["upgrades"] = Convert.ToInt32(serverItem["upgrades"]);
					item["count"] = Convert.ToInt32(serverItem["count"]);
					if (item.ContainsKey("ConsumableActionCount"))
					{
						item.Remove("ConsumableActionCount");
					}
					items.Add(item);
					serverPurchasedItems[Convert.ToInt32(item["id"])] = item;
				}
			}
		}
		
		if (local.ContainsKey("PurchasedItems"))
		{
			foreach (Hashtable localItem in (ArrayList)local["PurchasedItems"])
			{
				if(localItem.ContainsKey("id"))
				{
					// if server items contain this item : we update (for upgrades and countable item)
					if (serverPurchasedItems.ContainsKey(Convert.ToInt32(localItem["id"])))
					{
						Hashtable itemToUpdate = (Hashtable)serverPurchasedItems[Convert.ToInt32(localItem["id"])];
					
						int localUpgrades = Convert.ToInt32(localItem["upgrades"]);
						int serverUpgrades = Convert.ToInt32(itemToUpdate["upgrades"]);
						
						if (serverUpgrades > localUpgrades)
						{
							itemToUpdate["upgrades"] = serverUpgrades;
						}
						else
						{
							itemToUpdate["upgrades"] = localUpgrades;
						}
						
						// The pending consumable change is taken from local only. A zero or
						// missing local value clears any change left on the server item.
						if (localItem.ContainsKey("ConsumableActionCount") && Convert.ToInt32(localItem["ConsumableActionCount"]) != 0)
						{
							itemToUpdate["ConsumableActionCount"] = Convert.ToInt32(localItem["ConsumableActionCount"]);
						}
						
						else if (itemToUpdate.ContainsKey("ConsumableActionCount"))
						{
							itemToUpdate.Remove("ConsumableActionCount");
						}
						
						serverPurchasedItems[Convert.ToInt32(localItem["id"])] = itemToUpdate;
					}
					// the server doesn't contain this item, we add it
					else
					{
						// Local-only items are copied without their pending consumable change. The
						// matching entry in gd.ConsumableActions is removed, so this merge also
						// changes the game data passed in.
						Hashtable item = new Hashtable();
						item["id"] = Convert.ToInt32(localItem["id"]);
						item["upgrades"] = Convert.ToInt32(localItem["upgrades"]);
						item["count"] = Convert.ToInt32(localItem["count"]);
						if (item.ContainsKey("ConsumableActionCount"))
						{
							item.Remove("ConsumableActionCount");
						}
						if (gd.ConsumableActions.ContainsKey(Convert.ToInt32(localItem["id"])))
						{
							gd.ConsumableActions.Remove(Convert.ToInt32(localItem["id"]));
						}
						items.Add(item);
						serverPurchasedItems[Convert.ToInt32(item["id"])] = item;
					}
				}
			}
		}
		
		// Applies each pending consumable change and then strips it, so no ConsumableActionCount
		// key reaches the result.
		foreach (Hashtable item in items)
		{
			if (item.ContainsKey("count") && item.ContainsKey("ConsumableActionCount"))
			{
				int count = Convert.ToInt32(item["count"]);
				int consumableActionCount = Convert.ToInt32(item["ConsumableActionCount"]);
				
				count += consumableActionCount;
				if (count < 0)
				{
					count = 0;
				}
				item["count"] = count;
				item.Remove("ConsumableActionCount");
			}
		}
		
		final["PurchasedItems"] = items;
	}
	
	private void MergeTwitterDate(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		MergeDates(ref final, local, server, gd, "LastTwitterDate");
	}
	
	private void MergeFacebookDate(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		MergeDates(ref final, local, server, gd, "LastFacebookDate");
	}
	
	private void MergeLastDailyRewardDate(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		MergeDates(ref final, local, server, gd, "LastDailyReward");
	}
	
	/// <summary>
	/// The local count is used when present, else the server count, else 0. The two values are
	/// never compared.
	/// </summary>
	private void MergeDailyRewardConsecutiveDays(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		var consecutiveDays = 0;
		
		if (local.ContainsKey("ConsecutiveDays"))
		{
			consecutiveDays = Convert.ToInt32(local["ConsecutiveDays"]);
		}
		else if (server.ContainsKey("ConsecutiveDays"))
		{
			consecutiveDays = Convert.ToInt32(server["ConsecutiveDays"]);
		}
		
		final["ConsecutiveDays"] = consecutiveDays;
	}
	
	/// <summary>
	/// Takes the larger cap only when both copies have one. Otherwise the fallback loops copy
	/// whichever value exists, server first.
	/// </summary>
	private void MergeBonusCap(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		if(server.ContainsKey("BonusCap") && local.ContainsKey("BonusCap"))
		{
			int bonusCapServer = Convert.ToInt32(server["BonusCap"]);
			int bonusCapLocal = Convert.ToInt32(local["BonusCap"]);
			final["BonusCap"] =  Mathf.Max(bonusCapServer, bonusCapLocal);
		}
	}
	
	/// <summary>
	/// Runs only when both copies have a list. A local entry with an id is kept unless its removed
	/// value is nonzero, in which case its id also blocks the server entry. A server entry is
	/// appended only when its id is neither blocked nor already kept, so a local entry beats a
	/// server entry with the same id. Entries without an id are dropped.
	/// </summary>
	private void MergeCompletedMobs(ref Hashtable final, Hashtable local, Hashtable server, GameData gd)
	{
		if(local.ContainsKey("CompletedMobs") && server.ContainsKey("CompletedMobs"))
		{
			ArrayList mobs = new ArrayList();
			ArrayList serverCompletedMobs = server["CompletedMobs"] as ArrayList;
			ArrayList localCompletedMobs = local["CompletedMobs"] as ArrayList;
			List<int> removedId = new List<int>();
			
			// first we add uncompleted mobs and keep completed one
			for(int i = 0; i < localCompletedMobs.Count; i++)
			{
				Hashtable localCompletedMob = (Hashtable)localCompletedMobs[i];
			
			    if (localCompletedMob.ContainsKey("id"))
			    {
					int localMobId = Convert.ToInt32(localCompletedMob["id"]);
					
					// we just keep the almost complete mobs
					if (!localCompletedMob.ContainsKey("removed") || Convert.ToInt32(localCompletedMob["removed"]) == 0)
					{
						mobs.Add(localCompletedMob);
					}
					else
					{
						removedId.Add(localMobId);
					}
				}
				
			}
			
			for(int i = 0; i < serverCompletedMobs.Count; i++)
			{
				Boolean found = false;
			
				Hashtable serverCompleteMob = (Hashtable)serverCompletedMobs[i];
				
			    if (serverCompleteMob.ContainsKey("id"))
			    {
					int serverMobId = Convert.ToInt32(serverCompleteMob["id"]);
					
					// one less check.
					// if the id is in the removed list, we do not iterate over the mobs because we know it is in the removed list and not to be added
					if (!removedId.Contains(serverMobId))
					{
						
						// we add server mobs if they do not already exists
						for(int j = 0; j < mobs.Count; j++)
						{
				
							Hashtable mob = (Hashtable)mobs[j];
							
						    if (mob.ContainsKey("id") && serverCompleteMob.ContainsKey("id"))
						    {						
								if(Convert.ToInt32(mob["id"]) == Convert.ToInt32(serverCompleteMob["id"]))
								{
									found = true;
									break;
								}
							}
						}
						
						if (!found)
						{
							mobs.Add(serverCompleteMob);
						}
					}
				}
			}
							
			final["CompletedMobs"] = mobs;			
		}
	}
	
	/// <summary>
	/// Dates are stored as strings and read with DateTime.Parse, so an unparsable value throws and
	/// aborts the merge. DateTime.MinValue marks a side as absent. When both sides exist, only the
	/// calendar day is compared: the later day wins and the same day goes to local. The original
	/// string is written, not the parsed value. When both sides are missing, nothing is written.
	/// </summary>
	private void MergeDates(ref Hashtable final, Hashtable local, Hashtable server, GameData gd, string field)
	{
		DateTime localLastReward = DateTime.MinValue;
		DateTime serverLastReward = DateTime.MinValue;
		
		if (local.ContainsKey(field))
		{
			localLastReward = DateTime.Parse((string)local[field]);
		}
		
		if (server.ContainsKey(field))
		{
			serverLastReward = DateTime.Parse((string)server[field]);
		}
		
		if (localLastReward != DateTime.MinValue && serverLastReward != DateTime.MinValue)
		{
			if (DateTime.Compare(localLastReward.Date, serverLastReward.Date) < 0)
			{
				final[field] = server[field];
			}
			else
			{
				final[field] = local[field];
			}
		}
		else if (localLastReward == DateTime.MinValue && serverLastReward != DateTime.MinValue)
		{
			final[field] = server[field];
		}
		else if (localLastReward != DateTime.MinValue)
		{
			final[field] = local[field];
		}
	}
	
	/// <summary>
	/// A zero action keeps the server cash, falling back to local. A nonzero action is added to the
	/// server cash and clamped at 0: server 100 with -30 gives 70, and with -150 gives 0. If the
	/// server lacks the field in that case, nothing is written here and the fallback loop copies
	/// the local value.
	/// </summary>
	private void MergeCash(ref Hashtable final, Hashtable local, Hashtable server, int cashAction, string field)
	{
		// neutral action : we use the server cash value
		if (cashAction == 0)
		{
			if (server.ContainsKey(field))
			{
				final[field] = server[field];
			}
			else if (local.ContainsKey(field))
			{
				final[field] = local[field];
			}
		}
	    else
	    {
	        if (server.ContainsKey(field))
	        {
				int cash = Convert.ToInt32(server[field]);
				cash += cashAction;
				if (cash < 0)
				{
					cash = 0;
				}
				final[field] = cash;
	        }
		}
	}
}
