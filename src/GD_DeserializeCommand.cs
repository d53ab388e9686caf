/*
 * The reverse of GD_SerializeCommand: writes the values of a serialized Hashtable (read from JSON,
 * or made by GD_MergeCommand) back into the GameData. Cash is set without counting it as a new cash
 * action; the pending cash and consumable actions are taken from the table when it has them and
 * kept as they are when it has not (a merged table has them already applied). Lists the table holds
 * replace the GameData's own.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class GD_DeserializeCommand : GD_Command<GameData>
{
	private Action<GameData> OnSuccess;
	private Action<string> OnError;
	private Hashtable serialized;

	public GD_DeserializeCommand(GameData gd, object serialized, Action<GameData> onSuccess, Action<string> onError) : base(gd)
	{
		OnSuccess = onSuccess;
		OnError = onError;
		this.serialized = serialized as Hashtable;
	}

	protected override void OnExecute(GameData gd)
	{
		try
		{
			if (serialized == null)
			{
				throw new Exception("the serialized GameData is not a table");
			}

			if (serialized.ContainsKey("PlayerSoftCash"))
			{
				gd.SetPlayerSoftCash(Mathf.Max(0, ToInt(serialized["PlayerSoftCash"])));
			}
			if (serialized.ContainsKey("PlayerSoftCashAction"))
			{
				gd.SoftCashAction.Cash = ToInt(serialized["PlayerSoftCashAction"]);
			}
			if (serialized.ContainsKey("PlayerHardCash"))
			{
				gd.SetPlayerHardCash(Mathf.Max(0, ToInt(serialized["PlayerHardCash"])));
			}
			if (serialized.ContainsKey("PlayerHardCashAction"))
			{
				gd.HardCashAction.Cash = ToInt(serialized["PlayerHardCashAction"]);
			}
			if (serialized.ContainsKey("Level"))
			{
				gd.Level = ToInt(serialized["Level"]);
			}
			if (serialized.ContainsKey("CurrentXP"))
			{
				gd.CurrentXP = ToInt(serialized["CurrentXP"]);
			}
			if (serialized.ContainsKey("Highscore"))
			{
				gd.Highscore = ToInt(serialized["Highscore"]);
			}
			if (serialized.ContainsKey("HighscoreSent"))
			{
				gd.HighscoreSent = Convert.ToBoolean(serialized["HighscoreSent"], CultureInfo.InvariantCulture);
			}
			if (serialized.ContainsKey("Percent"))
			{
				gd.Percent = Convert.ToSingle(serialized["Percent"], CultureInfo.InvariantCulture);
			}

			DeserializeItems(gd, serialized["PurchasedItems"] as ArrayList);

			gd.LastTwitterDate = ToDate(serialized["LastTwitterDate"], gd.LastTwitterDate);
			gd.LastFacebookDate = ToDate(serialized["LastFacebookDate"], gd.LastFacebookDate);
			gd.LastDailyReward = ToDate(serialized["LastDailyReward"], gd.LastDailyReward);

			if (serialized.ContainsKey("ConsecutiveDays"))
			{
				gd.ConsecutiveDays = ToInt(serialized["ConsecutiveDays"]);
			}
			if (serialized.ContainsKey("BonusCap"))
			{
				// The cap is kept within its bounds when it is loaded.
				gd.SetBonusCap(Mathf.Max(GameData.MIN_BONUS_CAP, ToInt(serialized["BonusCap"])));
			}

			ArrayList missions = serialized["ActiveMissions"] as ArrayList;
			if (missions != null)
			{
				gd.SetActiveMissionsCount(missions.Count);
				for (int i = 0; i < missions.Count; i++)
				{
					Hashtable mission = missions[i] as Hashtable;
					if (mission != null)
					{
						gd.SetActiveMissionProgress(i,
							ToInt(mission["id"]),
							ToInt(mission["difficulty"]),
							ToInt(mission["iteration"]),
							ToInt(mission["progress"]),
							mission.ContainsKey("percent") ? Convert.ToSingle(mission["percent"], CultureInfo.InvariantCulture) : 0f);
					}
				}
			}

			// Only a non-empty list is serialized, so a missing one is an empty one.
			gd.CompletedMissions.Clear();
			ArrayList completedMissions = serialized["CompletedMissions"] as ArrayList;
			if (completedMissions != null)
			{
				foreach (object id in completedMissions)
				{
					gd.SetMissionComplete(ToInt(id));
				}
			}

			if (serialized.ContainsKey("MissionsIteration"))
			{
				gd.MissionsIteration = ToInt(serialized["MissionsIteration"]);
			}

			ArrayList mobs = serialized["CompletedMobs"] as ArrayList;
			if (mobs != null)
			{
				gd.ClearCompletedMobs();
				foreach (object entry in mobs)
				{
					Hashtable mob = entry as Hashtable;
					if (mob != null && mob.ContainsKey("id"))
					{
						gd.AddOrUpdateCompletedMob(ToInt(mob["id"]), ToInt(mob["end"]), ToInt(mob["removed"]) != 0);
					}
				}
			}

			if (serialized.ContainsKey("VersusSinglePlayerStage"))
			{
				gd.VersusSinglePlayerStage = ToInt(serialized["VersusSinglePlayerStage"]);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("[GD_DeserializeCommand] Error deserializing GameData: " + ex.Message);
			if (OnError != null)
			{
				OnError("[GD_DeserializeCommand] Error deserializing GameData...");
			}
			return;
		}

		if (OnSuccess != null)
		{
			OnSuccess(gd);
		}
	}

	private static void DeserializeItems(GameData gd, ArrayList items)
	{
		if (items == null)
		{
			return;
		}

		gd.PurchasedItems.Clear();
		foreach (object entry in items)
		{
			Hashtable item = entry as Hashtable;
			if (item == null || !item.ContainsKey("id"))
			{
				continue;
			}

			int id = ToInt(item["id"]);
			gd.AddItemsWithoutCounting(id, ToInt(item["upgrades"]), Mathf.Max(0, ToInt(item["count"])));

			// A consumable count not yet sent to the cloud is pending again after a load.
			if (item.ContainsKey("ConsumableActionCount"))
			{
				int count = ToInt(item["ConsumableActionCount"]);
				if (count != 0)
				{
					gd.ConsumableActions[id] = new ConsumableAction(id, count);
				}
			}
		}
	}

	private static int ToInt(object value)
	{
		if (value == null)
		{
			return 0;
		}
		return Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	private static DateTime ToDate(object value, DateTime defValue)
	{
		string text = value as string;
		DateTime date;
		if (text != null && DateTime.TryParse(text, out date))
		{
			return date;
		}
		return defValue;
	}
}
