/*
 * The mobs the player has won, kept in the GameData's CompletedMobs (id, end in Unix seconds,
 * removed), and their rewards. A won mob stays listed until its reward has been collected, then it
 * is marked removed, so that a later sync doesn't bring it back. Once a listed mob has ended, the
 * backend is asked for the player's standing in it: when the player reached the objective, the
 * reward the backend gives is kept (for this run of the game) and the mob is ready to be paid out;
 * when not, the mob is marked removed. A failed question is asked again a minute later.
 *
 * It also keeps, in the player prefs, the id of the last mob the player was shown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fredante
{
	public class FredMobCompletedMobs
	{
		private const string LAST_KNOWN_MOB_ID_KEY = "FredMobLastKnownMobId";
		private const int NO_MOB_ID = -1;

		private const float RETRY_TIME = 60.0f;

		/// <summary>
		/// The rewards the backend confirmed, by mob id.
		/// </summary>
		private static Dictionary<int, FredMobRewardData> validatedRewards = new Dictionary<int, FredMobRewardData>();

		/// <summary>
		/// When a mob whose question failed may be asked about again (real time), by mob id.
		/// </summary>
		private static Dictionary<int, float> nextCheckTimes = new Dictionary<int, float>();

		private static bool checking;
		private static int checkingId;

		/// <summary>
		/// Lists a won mob. A mob already marked removed (paid out or refused) stays so.
		/// </summary>
		public static void AddCompletedMob(FredMobData mob)
		{
			if (mob == null)
			{
				return;
			}

			GameData.CompletedMob entry = Find(mob.ChallengeId);
			if (entry != null && entry.removed)
			{
				return;
			}

			PlayerAccount.GameData.AddOrUpdateCompletedMob(mob.ChallengeId, mob.EndDate, false);
			PlayerAccount.GameData.Save();
		}

		/// <summary>
		/// Whether the mob is listed as won and not yet paid out.
		/// </summary>
		public static bool IsCompletedMob(int id)
		{
			GameData.CompletedMob entry = Find(id);
			return entry != null && !entry.removed;
		}

		/// <summary>
		/// Marks the mob as paid out.
		/// </summary>
		public static void RemoveCompletedMob(int id)
		{
			validatedRewards.Remove(id);
			nextCheckTimes.Remove(id);

			GameData.CompletedMob entry = Find(id);
			if (entry == null || entry.removed)
			{
				return;
			}

			PlayerAccount.GameData.AddOrUpdateCompletedMob(id, entry.end, true);
			PlayerAccount.GameData.Save();
		}

		/// <summary>
		/// The first listed mob that has ended and whose reward the backend confirmed: its id, with
		/// the reward in mobReward; -1 and null when there is none.
		/// </summary>
		public static int GetNextFinishedAndCompletedAndValidatedMob(out FredMobRewardData mobReward)
		{
			int now = DateUtil.ConvertToInt32(System.DateTime.UtcNow);

			foreach (GameData.CompletedMob entry in PlayerAccount.GameData.CompletedMobs)
			{
				FredMobRewardData reward;
				if (!entry.removed && entry.end <= now && validatedRewards.TryGetValue(entry.id, out reward))
				{
					mobReward = reward;
					return entry.id;
				}
			}

			mobReward = null;
			return NO_MOB_ID;
		}

		/// <summary>
		/// Asks the backend about the next listed mob that has ended and is not confirmed yet, when
		/// no question is on its way. Safe to call each frame.
		/// </summary>
		public static void CheckFinishedMobsAgainstServer()
		{
			if (checking || Application.internetReachability == NetworkReachability.NotReachable
			    || string.IsNullOrEmpty(GamePlayer.FacebookPlayerId))
			{
				return;
			}

			int now = DateUtil.ConvertToInt32(System.DateTime.UtcNow);

			foreach (GameData.CompletedMob entry in PlayerAccount.GameData.CompletedMobs)
			{
				if (entry.removed || entry.end > now || validatedRewards.ContainsKey(entry.id))
				{
					continue;
				}

				float nextCheckTime;
				if (nextCheckTimes.TryGetValue(entry.id, out nextCheckTime) && Time.realtimeSinceStartup < nextCheckTime)
				{
					continue;
				}

				checking = true;
				checkingId = entry.id;
				FredMobManager.GetChallengeStatus(entry.id, OnChallengeStatus);
				return;
			}
		}

		public static void SetLastKnownMobId(int id)
		{
			PlayerPrefsWrapper.SetInt(LAST_KNOWN_MOB_ID_KEY, id);
		}

		/// <summary>
		/// The id of the last mob the player was shown; -1 for none.
		/// </summary>
		public static int GetLastKnownMobId()
		{
			return PlayerPrefsWrapper.GetInt(LAST_KNOWN_MOB_ID_KEY, NO_MOB_ID);
		}

		private static void OnChallengeStatus(bool res, FredMobStatus status)
		{
			int id = checkingId;
			checking = false;

			if (!res || status == null)
			{
				nextCheckTimes[id] = Time.realtimeSinceStartup + RETRY_TIME;
				return;
			}

			nextCheckTimes.Remove(id);

			GameData.CompletedMob entry = Find(id);
			if (entry == null || entry.removed)
			{
				return;
			}

			if (status.Qualified)
			{
				validatedRewards[id] = status.Reward;
			}
			else
			{
				PlayerAccount.GameData.AddOrUpdateCompletedMob(id, entry.end, true);
				PlayerAccount.GameData.Save();
			}
		}

		private static GameData.CompletedMob Find(int id)
		{
			foreach (GameData.CompletedMob entry in PlayerAccount.GameData.CompletedMobs)
			{
				if (entry.id == id)
				{
					return entry;
				}
			}
			return null;
		}
	}
}
