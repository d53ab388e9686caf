// Stand-in for the game's backend startup service and its mob events: issues the devices' tokens,
// answers the startup query from the server's data file startup.json (in the BACKEND_DATA folder, else
// Server/startup.json beside the built assembly)
// and counts the players' qualifying mob runs. Requests, by "action", answered "[res]TEXT[/res]" or
// "[err]REASON[/err]"; "dt" = fields joined by dots and, for all but get_token, a check value
// (base64 of the game's Hasher output over the fields before it; verified), texts in base64:
//   get_token          devId (base64, alone)                     -> [res]token[/res], the device's one token
//   startup_query      token.devId.username.language.parts.check (parts: all | nogamedata | mobs)
//       -> [res]{"priceMultiplier", "interstitialsEnabled", "lbQueryIntervalInMinutes", "dailyOffer":
//          {"itemId", "discount", "endDate"}, "leaderboardsResetDate", "nextMobDate", "mobCurrent":
//          {the mob as the data file gives it, with "startDate" and the player's "qualifCurrent"} or null,
//          "playerGameData" (the save SaveStore keeps for username, only for "all" and when there is one)}[/res];
//          "mobs" answers nextMobDate and mobCurrent only
//   mob_status         token.challengeId.playerId.check          -> [res]{"challengeId", "qualifCurrent",
//          "qualifObjective"} and, once qualifCurrent > 0 and >= qualifObjective, "rewardType",
//          "rewardItemId", "rewardItemCount"[/res]
//   mob_player_update  token.challengeId.playerId.check          -> one qualifying run more, then as mob_status
// Dates are Unix seconds (UTC). A token must be one issued (for the startup query, to its device).
// A player's runs are counted by player id, or by the token's device when the id is empty; the
// startup query gives the count of the player last seen from its device. In the data file, each mob
// has the fields the game reads (challengeId, defTitle, ..., requirements, mission) and
// "startOffsetDays" (days from the server's start, may be negative or fractional) in place of
// "startDate"; the current mob is the one running now, the next mob's date the nearest start to
// come; the daily offer ("itemId", "discount") ends at the next 00:00 UTC. Tokens, runs and the
// server's start live in memory and, when the environment variable BACKEND_DATA names a folder,
// also in its file mobs.json, read at start (so the mob dates stay where they were).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
	public static class StartupService
	{
		class Device
		{
			public string token;
			/// <summary>The last non-empty player id of the device's mob requests.</summary>
			public string player;
		}

		class Store
		{
			/// <summary>The server's start, Unix seconds: the mobs' "startOffsetDays" count from it.</summary>
			public long origin;
			public Dictionary<string, Device> devices = new Dictionary<string, Device>();
			/// <summary>By mob id, by player ("p:" + player id, or "d:" + device id): the times of the runs.</summary>
			public Dictionary<int, Dictionary<string, List<long>>> runs = new Dictionary<int, Dictionary<string, List<long>>>();
		}

		class Mob
		{
			public JsonObject def;
			public int id;
			public long start;
			public long end;
			public int objective;
		}

		const string FILE_NAME = "startup.json";
		const long SECONDS_PER_DAY = 24 * 60 * 60;

		static readonly object gate = new object();
		static readonly JsonDocumentOptions fileOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		static Store store;
		static Dictionary<string, string> deviceByToken;

		static JsonObject config;
		static string configPath;
		static DateTime configStamp;

		public static void Register()
		{
			lock (gate)
			{
				if (store == null) Load();
			}
			lock (BackendServer.Handlers)
			{
				BackendServer.Handlers["get_token"] = GetToken;
				BackendServer.Handlers["startup_query"] = Query;
				BackendServer.Handlers["mob_status"] = form => MobRequest(form, false);
				BackendServer.Handlers["mob_player_update"] = form => MobRequest(form, true);
			}
		}

		/// <summary>The qualifying runs counted for the player (or, with no player id, the device) in the mob (for the tests).</summary>
		public static int Runs(int challengeId, string playerId, string devId = null)
		{
			lock (gate)
			{
				if (store == null) Load();
				return Count(challengeId, PlayerKey(playerId, devId));
			}
		}

		/// <summary>When the server started, as the mob dates count it (for the tests).</summary>
		public static DateTime Origin()
		{
			lock (gate)
			{
				if (store == null) Load();
				return DateTime.UnixEpoch.AddSeconds(store.origin);
			}
		}

		/// <summary>The day's offer as the startup query gives it; null when the data file has none (for daily_offer).</summary>
		public static JsonObject TodaysOffer()
		{
			lock (gate) return DailyOffer(Config(), Now());
		}

		static string GetToken(Dictionary<string, string> form)
		{
			form.TryGetValue("dt", out string dt);
			string devId = Wire.Decode(dt ?? "");
			if (devId == null) return Wire.Error("The device id is not base64");
			lock (gate)
			{
				if (!store.devices.TryGetValue(devId, out Device d)) store.devices[devId] = d = new Device();
				if (string.IsNullOrEmpty(d.token))
				{
					d.token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
					deviceByToken[d.token] = devId;
					Persist();
				}
				return Wire.Result(d.token);
			}
		}

		static string Query(Dictionary<string, string> form)
		{
			string[] f = Wire.TokenAndFields(form, 4, out string error);
			if (f == null) return Wire.Error(error);
			string devId = Wire.Decode(f[1]), username = Wire.Decode(f[2]), language = Wire.Decode(f[3]);
			if (devId == null || username == null || language == null) return Wire.Error("A text field is not base64");
			string parts = f[4];
			if (parts != "all" && parts != "nogamedata" && parts != "mobs") return Wire.Error("Unknown parts " + parts);
			lock (gate)
			{
				if (!deviceByToken.TryGetValue(f[0], out string tokenDevice)) return Wire.Error("Unknown token");
				if (tokenDevice != devId) return Wire.Error("The token is not the device's");

				JsonObject file = Config();
				long now = Now();
				var answer = new JsonObject();
				if (parts != "mobs")
				{
					if (file["priceMultiplier"] is JsonValue pm && pm.TryGetValue(out double multiplier)) answer["priceMultiplier"] = multiplier;
					if (file["interstitialsEnabled"] is JsonValue ie && ie.TryGetValue(out bool interstitials)) answer["interstitialsEnabled"] = interstitials;
					if (file["lbQueryIntervalInMinutes"] is JsonValue lb && lb.TryGetValue(out int interval)) answer["lbQueryIntervalInMinutes"] = interval;
					JsonObject offer = DailyOffer(file, now);
					if (offer != null) answer["dailyOffer"] = offer;
					answer["leaderboardsResetDate"] = Unix(Leaderboards.NextReset());
				}

				List<Mob> mobs = Mobs(file);
				Mob current = mobs.Where(m => m.start <= now && now < m.end).OrderByDescending(m => m.start).FirstOrDefault();
				Mob next = mobs.Where(m => m.start > now).OrderBy(m => m.start).FirstOrDefault();
				answer["nextMobDate"] = next != null ? next.start : 0;
				if (current != null)
				{
					store.devices.TryGetValue(devId, out Device d);
					JsonObject mob = (JsonObject)JsonNode.Parse(current.def.ToJsonString());
					mob.Remove("startOffsetDays");
					mob["challengeId"] = current.id;
					mob["startDate"] = current.start;
					mob["qualifCurrent"] = Count(current.id, PlayerKey(d?.player, devId));
					answer["mobCurrent"] = mob;
				}
				else answer["mobCurrent"] = null;

				if (parts == "all")
				{
					string save = SaveStore.Find(username);
					if (!string.IsNullOrEmpty(save)) answer["playerGameData"] = save;
				}
				return Wire.Result(answer.ToJsonString());
			}
		}

		static string MobRequest(Dictionary<string, string> form, bool addRun)
		{
			string[] f = Wire.TokenAndFields(form, 2, out string error);
			if (f == null) return Wire.Error(error);
			if (!int.TryParse(f[1], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int challengeId)) return Wire.Error("The mob id is not a number");
			string playerId = Wire.Decode(f[2]);
			if (playerId == null) return Wire.Error("The player id is not base64");
			lock (gate)
			{
				if (!deviceByToken.TryGetValue(f[0], out string devId)) return Wire.Error("Unknown token");
				Mob mob = Mobs(Config()).FirstOrDefault(m => m.id == challengeId);
				if (mob == null) return Wire.Error("Unknown mob " + challengeId.ToString(CultureInfo.InvariantCulture));

				bool changed = false;
				if (playerId.Length > 0 && store.devices.TryGetValue(devId, out Device d) && d.player != playerId)
				{
					d.player = playerId;
					changed = true;
				}
				string key = PlayerKey(playerId, devId);
				if (addRun)
				{
					if (!store.runs.TryGetValue(challengeId, out Dictionary<string, List<long>> byPlayer)) store.runs[challengeId] = byPlayer = new Dictionary<string, List<long>>();
					if (!byPlayer.TryGetValue(key, out List<long> times)) byPlayer[key] = times = new List<long>();
					times.Add(Now());
					changed = true;
				}
				if (changed) Persist();

				int count = Count(challengeId, key);
				var answer = new JsonObject
				{
					["challengeId"] = challengeId,
					["qualifCurrent"] = count,
					["qualifObjective"] = mob.objective,
				};
				if (count > 0 && count >= mob.objective)
				{
					answer["rewardType"] = mob.def["rewardType"]?.DeepClone() ?? "NONE";
					answer["rewardItemId"] = mob.def["rewardItemId"]?.DeepClone() ?? "";
					answer["rewardItemCount"] = mob.def["rewardItemCount"]?.DeepClone() ?? 0;
				}
				return Wire.Result(answer.ToJsonString());
			}
		}

		static string PlayerKey(string playerId, string devId)
		{
			return !string.IsNullOrEmpty(playerId) ? "p:" + playerId : "d:" + (devId ?? "");
		}

		static int Count(int challengeId, string key)
		{
			return store.runs.TryGetValue(challengeId, out Dictionary<string, List<long>> byPlayer) && byPlayer.TryGetValue(key, out List<long> times) ? times.Count : 0;
		}

		/// <summary>The daily offer of the data file with its end (the next 00:00 UTC); null when the file gives none.</summary>
		static JsonObject DailyOffer(JsonObject file, long now)
		{
			if (!(file["dailyOffer"] is JsonObject given)) return null;
			JsonObject offer = (JsonObject)given.DeepClone();
			DateTime today = DateTime.UnixEpoch.AddSeconds(now).Date;
			offer["endDate"] = Unix(DateTime.SpecifyKind(today.AddDays(1), DateTimeKind.Utc));
			return offer;
		}

		/// <summary>The mobs of the data file with their dates; those without a numeric challengeId are left out.</summary>
		static List<Mob> Mobs(JsonObject file)
		{
			var list = new List<Mob>();
			if (!(file["mobs"] is JsonArray array)) return list;
			foreach (JsonNode node in array)
			{
				if (!(node is JsonObject def)) continue;
				if (!Number(def["challengeId"], out double id)) continue;
				Number(def["startOffsetDays"], out double offset);
				Number(def["challengeDurationInDays"], out double days);
				Number(def["qualifObjective"], out double objective);
				long start = store.origin + (long)Math.Round(offset * SECONDS_PER_DAY);
				list.Add(new Mob { def = def, id = (int)id, start = start, end = start + (long)days * SECONDS_PER_DAY, objective = (int)objective });
			}
			return list;
		}

		static bool Number(JsonNode node, out double value)
		{
			value = 0;
			if (!(node is JsonValue v)) return false;
			if (v.TryGetValue(out double d)) { value = d; return true; }
			return v.TryGetValue(out string s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>The data file, read again when it has changed; an empty object when there is none.</summary>
		static JsonObject Config()
		{
			string path = configPath;
			if (path == null || !File.Exists(path))
			{
				path = null;
				string here = Path.GetDirectoryName(typeof(StartupService).Assembly.Location);
				foreach (string folder in new[] { Environment.GetEnvironmentVariable("BACKEND_DATA"), here, AppContext.BaseDirectory })
				{
					if (string.IsNullOrEmpty(folder)) continue;
					foreach (string candidate in new[] { Path.Combine(folder, "Server", FILE_NAME), Path.Combine(folder, FILE_NAME) })
						if (path == null && File.Exists(candidate)) path = candidate;
					if (path != null) break;
				}
				if (path == null)
				{
					if (config == null) Console.Error.WriteLine("[backend] " + FILE_NAME + " not found: no configuration, offer or mobs");
					return config ?? (config = new JsonObject());
				}
			}
			DateTime stamp = File.GetLastWriteTimeUtc(path);
			if (config != null && path == configPath && stamp == configStamp) return config;
			try
			{
				config = JsonNode.Parse(File.ReadAllText(path, Encoding.UTF8), null, fileOptions) as JsonObject ?? new JsonObject();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[backend] " + FILE_NAME + " not read: " + e.Message);
				if (config == null) config = new JsonObject();
			}
			configPath = path;
			configStamp = stamp;
			return config;
		}

		static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		static long Unix(DateTime utc)
		{
			return (long)Math.Floor((DateTime.SpecifyKind(utc, DateTimeKind.Utc) - DateTime.UnixEpoch).TotalSeconds);
		}

		static void Load()
		{
			store = Wire.LoadJson<Store>("mobs.json", "mobs");
			if (store == null) store = new Store();
			if (store.devices == null) store.devices = new Dictionary<string, Device>();
			if (store.runs == null) store.runs = new Dictionary<int, Dictionary<string, List<long>>>();
			bool started = store.origin == 0;
			if (started) store.origin = Now();
			deviceByToken = new Dictionary<string, string>();
			foreach (var p in store.devices)
				if (p.Value != null && !string.IsNullOrEmpty(p.Value.token)) deviceByToken[p.Value.token] = p.Key;
			if (started) Persist();
		}

		static void Persist() { Wire.SaveJson("mobs.json", store, "mobs"); }
	}
}
