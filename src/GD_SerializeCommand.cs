/*
 * Flattens the current GameData into a Hashtable under the same keys that GD_MergeCommand reads,
 * then passes it to the success callback. Each cash field carries both the balance and the pending
 * action amount. Dates are written with DateTime.ToString so the merge can parse them back. Any
 * exception is logged and reported with a fixed message instead of the exception text.
 */
using System;
using System.Collections;

public class GD_SerializeCommand : GD_Command<GameData>
{
	private Action<object> OnSuccess;
	private Action<string> OnError;
	
	public GD_SerializeCommand(GameData gd, Action<object> onSuccess, Action<string> onError) : base(gd)
	{
		OnSuccess = onSuccess;
		OnError = onError;
	}
	
	protected override void OnExecute(GameData gd)
	{
		// create hastable from GameData
		try
		{
			Hashtable serializedGameData = new Hashtable();
			
			serializedGameData["PlayerSoftCash"] = gd.PlayerSoftCash;
			serializedGameData["PlayerSoftCashAction"] = gd.SoftCashAction.Cash;
			serializedGameData["PlayerHardCashAction"] = gd.HardCashAction.Cash;
			serializedGameData["PlayerHardCash"] = gd.PlayerHardCash;
			serializedGameData["Level"] = gd.Level;
			serializedGameData["CurrentXP"] = gd.CurrentXP;
			serializedGameData["Highscore"] = gd.Highscore;
			serializedGameData["HighscoreSent"] = gd.HighscoreSent;
			serializedGameData["Percent"] = gd.Percent;
			
			Hashtable item;
			ArrayList items = new ArrayList();
			for(int i = 0; i < gd.PurchasedItems.Count; i++)
			{						
				item = new Hashtable();
				item["id"] = gd.PurchasedItems[i].Id;
				item["upgrades"] = gd.PurchasedItems[i].Upgrade;
				item["count"] = gd.PurchasedItems[i].Count;
				// Only a nonzero pending consumable change is written. The merge treats a missing
				// key the same way as zero.
				if (gd.ConsumableActions.ContainsKey(gd.PurchasedItems[i].Id) && gd.ConsumableActions[gd.PurchasedItems[i].Id].Count != 0)
				{
					item["ConsumableActionCount"] = gd.ConsumableActions[gd.PurchasedItems[i].Id].Count;
				}
				items.Add(item);
			}
			
			serializedGameData["PurchasedItems"] = items;
			
			serializedGameData["LastTwitterDate"] = gd.LastTwitterDate.ToString();
			serializedGameData["LastFacebookDate"] = gd.LastFacebookDate.ToString();
			serializedGameData["LastDailyReward"] = gd.LastDailyReward.ToString();
			serializedGameData["ConsecutiveDays"] = gd.ConsecutiveDays;
			serializedGameData["BonusCap"] = gd.BonusCap;
			
			// Active missions are written only when the array exists, and completed missions only
			// when the list is non-empty. A key left out here is absent from the table, so the
			// merge falls back to the other copy for it.
			if (gd.ActiveMissionProgress != null)
			{
				items = new ArrayList();
	
				// ActiveMissions
				for (int i=0; i < gd.ActiveMissionProgress.Length; i++)
				{
					item = new Hashtable();
					item["id"] = (gd.ActiveMissionProgress[i].id);
					item["difficulty"] = (gd.ActiveMissionProgress[i].difficulty);
					item["iteration"] = (gd.ActiveMissionProgress[i].iteration);
					item["progress"] = (gd.ActiveMissionProgress[i].progress);
					item["percent"] = (gd.ActiveMissionProgress[i].percent);
					items.Add(item);
				}
	            serializedGameData["ActiveMissions"] = items;
			}
			
			// CompletedMissions
			if (gd.CompletedMissions != null && gd.CompletedMissions.Count > 0)
			{
				items = new ArrayList();
				
				for(int i = 0; i < gd.CompletedMissions.Count; i++)
				{
					items.Add(gd.CompletedMissions[i]);
				}
				
	            serializedGameData["CompletedMissions"] = items;
			}

			serializedGameData["MissionsIteration"] = gd.MissionsIteration;
			
			items = new ArrayList();
			
			for (int i=0; i < gd.CompletedMobs.Count; i++)
			{
				item = new Hashtable();
				item["id"] = (gd.CompletedMobs[i].id);
				item["end"] = (gd.CompletedMobs[i].end);
				// Stored as 1 or 0 because the merge keeps an entry whose removed value is missing
				// or 0 and blocks it otherwise.
				item["removed"] = (gd.CompletedMobs[i].removed ? 1 : 0);
				items.Add(item);
			}
			
            serializedGameData["CompletedMobs"] = items;
			
			serializedGameData["VersusSinglePlayerStage"] = gd.VersusSinglePlayerStage;
	
			if (OnSuccess != null)
			{
				OnSuccess(serializedGameData);
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError("[GD_DeserializeCommand] Error serializing GameData: " + ex.Message);
            if (OnError != null)
            {
                OnError("[GD_SerializeCommand] Error serializing GameData...");
            }
		}
	}
}
