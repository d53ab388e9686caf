// Stand-in for the game's backend leaderboards: keeps the leaderboard definitions (types) and each
// player's score on each leaderboard, answers a player's score, the scores of a list of players
// (the friends) and the time left until the weekly reset (Monday 00:00 UTC), when every score is
// cleared. Requests, by "action", with "dt" = fields joined by dots and a check value (base64 of the
// game's Hasher output over the fields before it; verified), texts in base64:
//   lbtadd     token.id.name.lowToHigh(1|0).minScore.maxScore  -> [res]id[/res]
//   lbtlist    (no data)                                       -> [res][{"id","name","lowToHigh","minScore","maxScore","scorePrefix","scoreSufix"}...][/res]
//   lbsadd     token.playerId.alias.lbId.score.level.override  -> [res]the score kept[/res] (BIGGEST_SCORE keeps the bigger)
//   lbsget     playerId.lbId                                   -> [res]score[/res], [err] when the player has none
//   lbsfriends lbId.time(ALL_TIME).ids (each base64, joined with commas)
//              -> [res][{"playerId","playerAlias","score","rank","playerLevel"}...][/res], best first, rank = place on the whole board from 0
//   lbreset    (no data)                                       -> [res]seconds left to the reset[/res]
// Errors are "[err]REASON[/err]". The leaderboard "score" exists from the start. The data live in
// memory and, when the environment variable BACKEND_DATA names a folder, also in its file
// leaderboards.json, read at start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public static class Leaderboards
	{
		class BoardType
		{
			public string id;
			public string name;
			public bool lowToHigh;
			public int minScore = int.MinValue;
			public int maxScore = int.MaxValue;
			public string scorePrefix = "";
			public string scoreSufix = "";
		}

		class Entry
		{
			public string playerId;
			public string alias = "";
			public int score;
			public int level = 1;
			public long seq;
		}

		class Store
		{
			public List<BoardType> types = new List<BoardType>();
			public Dictionary<string, List<Entry>> scores = new Dictionary<string, List<Entry>>();
			public DateTime nextReset;
			public long seq;
		}

		static readonly object gate = new object();
		static Store store;

		public static void Register()
		{
			lock (gate)
			{
				if (store == null) Load();
			}
			lock (BackendServer.Handlers)
			{
				BackendServer.Handlers["lbtadd"] = AddType;
				BackendServer.Handlers["lbtlist"] = ListTypes;
				BackendServer.Handlers["lbsadd"] = AddScore;
				BackendServer.Handlers["lbsget"] = GetScore;
				BackendServer.Handlers["lbsfriends"] = GetScoresOf;
				BackendServer.Handlers["lbreset"] = TimeLeftToReset;
			}
		}

		/// <summary>When the leaderboards are next reset, UTC (for other parts of the server, e.g. the startup query).</summary>
		public static DateTime NextReset()
		{
			lock (gate)
			{
				if (store == null) Load();
				RollOver();
				return store.nextReset;
			}
		}

		/// <summary>The player's score on the leaderboard, or null when there is none (for the tests).</summary>
		public static int? Score(string lbId, string playerId)
		{
			lock (gate)
			{
				if (store == null) Load();
				RollOver();
				Entry e = Find(lbId, playerId);
				return e != null ? e.score : (int?)null;
			}
		}

		static string AddType(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 5, true, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string id = Wire.Decode(f[0]), name = Wire.Decode(f[1]);
			if (id == null || name == null) return Wire.Error("The id or the name is not base64");
			if (id.Length == 0) return Wire.Error("The leaderboard has no id");
			if (f[2] != "0" && f[2] != "1") return Wire.Error("lowToHigh is not 0 or 1");
			if (!Wire.Int(f[3], out int min) || !Wire.Int(f[4], out int max)) return Wire.Error("The score range is not a number");
			if (min == -1) min = int.MinValue;
			if (max == -1) max = int.MaxValue;
			if (min > max) return Wire.Error("The minimum score is above the maximum");
			lock (gate)
			{
				if (store.types.Any(t => t.id == id)) return Wire.Error("The leaderboard " + id + " exists already");
				store.types.Add(new BoardType { id = id, name = name, lowToHigh = f[2] == "1", minScore = min, maxScore = max });
				Persist();
			}
			return Wire.Result(id);
		}

		static string ListTypes(Dictionary<string, string> form)
		{
			var list = new List<Dictionary<string, object>>();
			lock (gate)
			{
				foreach (BoardType t in store.types)
					list.Add(new Dictionary<string, object>
					{
						["id"] = t.id, ["name"] = t.name, ["lowToHigh"] = t.lowToHigh, ["minScore"] = t.minScore,
						["maxScore"] = t.maxScore, ["scorePrefix"] = t.scorePrefix, ["scoreSufix"] = t.scoreSufix,
					});
			}
			return Wire.Result(JsonSerializer.Serialize(list));
		}

		static string AddScore(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 6, true, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string playerId = Wire.Decode(f[0]), alias = Wire.Decode(f[1]), lbId = Wire.Decode(f[2]);
			if (playerId == null || alias == null || lbId == null) return Wire.Error("A text field is not base64");
			if (playerId.Length == 0) return Wire.Error("The player has no id");
			if (!Wire.Int(f[3], out int score) || !Wire.Int(f[4], out int level)) return Wire.Error("The score or the level is not a number");
			if (f[5] != "BIGGEST_SCORE") return Wire.Error("Unknown score override " + f[5]);
			lock (gate)
			{
				RollOver();
				BoardType type = store.types.FirstOrDefault(t => t.id == lbId);
				if (type == null) return Wire.Error("Unknown leaderboard " + lbId);
				if (score < type.minScore || score > type.maxScore) return Wire.Error("The score is out of the leaderboard's range");
				if (!store.scores.TryGetValue(lbId, out List<Entry> entries)) store.scores[lbId] = entries = new List<Entry>();
				Entry e = entries.FirstOrDefault(x => x.playerId == playerId);
				if (e == null)
				{
					e = new Entry { playerId = playerId, score = score, seq = ++store.seq };
					entries.Add(e);
				}
				else if (score > e.score)
				{
					e.score = score;
					e.seq = ++store.seq;
				}
				if (alias.Length > 0) e.alias = alias;
				if (level > 0) e.level = level;
				Persist();
				return Wire.Result(e.score.ToString(CultureInfo.InvariantCulture));
			}
		}

		static string GetScore(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 2, false, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string playerId = Wire.Decode(f[0]), lbId = Wire.Decode(f[1]);
			if (playerId == null || lbId == null) return Wire.Error("A text field is not base64");
			lock (gate)
			{
				RollOver();
				if (!store.types.Any(t => t.id == lbId)) return Wire.Error("Unknown leaderboard " + lbId);
				Entry e = Find(lbId, playerId);
				if (e == null) return Wire.Error("The player has no score on " + lbId);
				return Wire.Result(e.score.ToString(CultureInfo.InvariantCulture));
			}
		}

		static string GetScoresOf(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 3, false, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string lbId = Wire.Decode(f[0]);
			if (lbId == null) return Wire.Error("The leaderboard id is not base64");
			if (f[1] != "ALL_TIME") return Wire.Error("Unknown leaderboard time " + f[1]);
			var ids = new HashSet<string>();
			foreach (string idE in f[2].Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string id = Wire.Decode(idE);
				if (id == null) return Wire.Error("A player id is not base64");
				ids.Add(id);
			}
			var list = new List<Dictionary<string, object>>();
			lock (gate)
			{
				RollOver();
				BoardType type = store.types.FirstOrDefault(t => t.id == lbId);
				if (type == null) return Wire.Error("Unknown leaderboard " + lbId);
				List<Entry> ranked = Ranked(type);
				for (int rank = 0; rank < ranked.Count; rank++)
				{
					Entry e = ranked[rank];
					if (!ids.Contains(e.playerId)) continue;
					list.Add(new Dictionary<string, object>
					{
						["playerId"] = e.playerId, ["playerAlias"] = e.alias, ["score"] = e.score, ["rank"] = rank, ["playerLevel"] = e.level,
					});
				}
			}
			return Wire.Result(JsonSerializer.Serialize(list));
		}

		static string TimeLeftToReset(Dictionary<string, string> form)
		{
			lock (gate)
			{
				RollOver();
				long seconds = (long)Math.Ceiling((store.nextReset - DateTime.UtcNow).TotalSeconds);
				return Wire.Result(Math.Max(0, seconds).ToString(CultureInfo.InvariantCulture));
			}
		}

		static List<Entry> Ranked(BoardType type)
		{
			if (!store.scores.TryGetValue(type.id, out List<Entry> entries)) return new List<Entry>();
			IOrderedEnumerable<Entry> sorted = type.lowToHigh ? entries.OrderBy(e => e.score) : entries.OrderByDescending(e => e.score);
			return sorted.ThenBy(e => e.seq).ToList();
		}

		static Entry Find(string lbId, string playerId)
		{
			return lbId != null && store.scores.TryGetValue(lbId, out List<Entry> entries) ? entries.FirstOrDefault(e => e.playerId == playerId) : null;
		}

		/// <summary>Clears the scores when the reset time has come and sets the next one a week later.</summary>
		static void RollOver()
		{
			DateTime now = DateTime.UtcNow;
			if (now < store.nextReset) return;
			while (store.nextReset <= now) store.nextReset = store.nextReset.AddDays(7);
			store.scores.Clear();
			Persist();
		}

		static DateTime NextMonday(DateTime now)
		{
			DateTime day = now.Date;
			int days = ((int)DayOfWeek.Monday - (int)day.DayOfWeek + 7) % 7;
			if (days == 0) days = 7;
			return DateTime.SpecifyKind(day.AddDays(days), DateTimeKind.Utc);
		}

		static void Load()
		{
			store = Wire.LoadJson<Store>("leaderboards.json", "leaderboards");
			if (store == null) store = new Store();
			if (store.types == null) store.types = new List<BoardType>();
			if (store.scores == null) store.scores = new Dictionary<string, List<Entry>>();
			if (!store.types.Any(t => t.id == "score")) store.types.Add(new BoardType { id = "score", name = "Score" });
			if (store.nextReset == default(DateTime)) store.nextReset = NextMonday(DateTime.UtcNow);
			store.nextReset = DateTime.SpecifyKind(store.nextReset, DateTimeKind.Utc);
		}

		static void Persist() { Wire.SaveJson("leaderboards.json", store, "leaderboards"); }
	}
}
