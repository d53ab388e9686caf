// Stand-in for the game's backend versus matches between friends: keeps each match a player sends to a
// friend (the sender's race: the game's match JSON, the path as its base64 bytes) until the friend replies
// with a time, and the replied match until its sender has seen the result. Requests, by "action", with
// "dt" = fields joined by dots and a check value (base64 of the game's Hasher output over the fields
// before it; verified), texts in base64:
//   match_send   token.match (the match's JSON, base64)            -> [res]the new match's id[/res]
//   match_list   playerId                                          -> [res][the matches' JSON...][/res]: the ones
//                sent to the player and not replied yet (pending), then the ones the player sent and that were
//                replied (finished), oldest first
//   match_get    matchId                                           -> [res]the match's JSON[/res]
//   match_reply  token.matchId.playerId.endTimeMs.retries         -> [res]ok[/res]; the player must be the
//                match's receiver; the first reply is kept (a repeated one answers ok and changes nothing)
//   match_remove token.matchId.playerId                           -> [res]ok[/res]; the sender has seen the
//                result: the replied match is dropped
// A match's JSON is an object of texts (matchId, versusId, seed, senderId, senderDescription, senderPath,
// senderEndTimeMs, senderRetries, receiverId, receiverEndTimeMs, receiverRetries): the server sets matchId
// on send and receiverEndTimeMs and receiverRetries on reply. Errors are "[err]REASON[/err]". The matches
// live in memory and, when the environment variable BACKEND_DATA names a folder, also in its file
// matches.json, read at start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
	public static class Matches
	{
		class Match
		{
			/// <summary>The match as the game serializes it, every value a text.</summary>
			public Dictionary<string, string> data = new Dictionary<string, string>();
			public bool replied;
			public long seq;
		}

		class Store
		{
			public List<Match> matches = new List<Match>();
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
				BackendServer.Handlers["match_send"] = Send;
				BackendServer.Handlers["match_list"] = List;
				BackendServer.Handlers["match_get"] = Get;
				BackendServer.Handlers["match_reply"] = Reply;
				BackendServer.Handlers["match_remove"] = Remove;
			}
		}

		/// <summary>The match's fields as kept, or null when there is no such match (for the tests).</summary>
		public static Dictionary<string, string> Find(string matchId)
		{
			lock (gate)
			{
				if (store == null) Load();
				Match m = ById(matchId);
				return m != null ? new Dictionary<string, string>(m.data) : null;
			}
		}

		static string Send(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 1, true, dottedToken: false, out string error);
			if (f == null) return Wire.Error(error);
			string text = Wire.Decode(f[0]);
			if (text == null) return Wire.Error("The match is not base64");
			Dictionary<string, string> data = Texts(text);
			if (data == null) return Wire.Error("The match is not a JSON object");
			string sender = Value(data, "senderId"), receiver = Value(data, "receiverId");
			if (sender.Length == 0 || receiver.Length == 0) return Wire.Error("The match has no sender or no receiver");
			if (Value(data, "versusId").Length == 0) return Wire.Error("The match has no versus");
			if (!Wire.Int(Value(data, "senderEndTimeMs"), out int time) || time <= 0) return Wire.Error("The match has no sender's time");
			lock (gate)
			{
				string id;
				do id = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
				while (ById(id) != null);
				data["matchId"] = id;
				data["receiverEndTimeMs"] = "0";
				data["receiverRetries"] = "0";
				store.matches.Add(new Match { data = data, seq = ++store.seq });
				Persist();
				return Wire.Result(id);
			}
		}

		static string List(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 1, false, dottedToken: false, out string error);
			if (f == null) return Wire.Error(error);
			string playerId = Wire.Decode(f[0]);
			if (playerId == null) return Wire.Error("The player id is not base64");
			if (playerId.Length == 0) return Wire.Error("The player has no id");
			lock (gate)
			{
				IEnumerable<Match> pending = store.matches.Where(m => !m.replied && Value(m.data, "receiverId") == playerId);
				IEnumerable<Match> finished = store.matches.Where(m => m.replied && Value(m.data, "senderId") == playerId);
				var list = pending.OrderBy(m => m.seq).Concat(finished.OrderBy(m => m.seq)).Select(m => m.data).ToList();
				return Wire.Result(JsonSerializer.Serialize(list));
			}
		}

		static string Get(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 1, false, dottedToken: false, out string error);
			if (f == null) return Wire.Error(error);
			string matchId = Wire.Decode(f[0]);
			if (matchId == null) return Wire.Error("The match id is not base64");
			lock (gate)
			{
				Match m = ById(matchId);
				if (m == null) return Wire.Error("Unknown match " + matchId);
				return Wire.Result(JsonSerializer.Serialize(m.data));
			}
		}

		static string Reply(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 4, true, dottedToken: false, out string error);
			if (f == null) return Wire.Error(error);
			string matchId = Wire.Decode(f[0]), playerId = Wire.Decode(f[1]);
			if (matchId == null || playerId == null) return Wire.Error("A text field is not base64");
			if (!Wire.Int(f[2], out int time) || !Wire.Int(f[3], out int retries)) return Wire.Error("The time or the retries are not a number");
			if (time <= 0) return Wire.Error("The reply has no time");
			lock (gate)
			{
				Match m = ById(matchId);
				if (m == null) return Wire.Error("Unknown match " + matchId);
				if (Value(m.data, "receiverId") != playerId) return Wire.Error("The match was not sent to this player");
				if (m.replied) return Wire.Result("ok");
				m.replied = true;
				m.data["receiverEndTimeMs"] = time.ToString(CultureInfo.InvariantCulture);
				m.data["receiverRetries"] = Math.Max(0, retries).ToString(CultureInfo.InvariantCulture);
				Persist();
				return Wire.Result("ok");
			}
		}

		static string Remove(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 2, true, dottedToken: false, out string error);
			if (f == null) return Wire.Error(error);
			string matchId = Wire.Decode(f[0]), playerId = Wire.Decode(f[1]);
			if (matchId == null || playerId == null) return Wire.Error("A text field is not base64");
			lock (gate)
			{
				Match m = ById(matchId);
				if (m == null) return Wire.Error("Unknown match " + matchId);
				if (Value(m.data, "senderId") != playerId) return Wire.Error("The match was not sent by this player");
				if (!m.replied) return Wire.Error("The match has no reply yet");
				store.matches.Remove(m);
				Persist();
				return Wire.Result("ok");
			}
		}

		static Match ById(string matchId)
		{
			return store.matches.FirstOrDefault(m => Value(m.data, "matchId") == matchId);
		}

		static string Value(Dictionary<string, string> data, string key)
		{
			return data != null && data.TryGetValue(key, out string v) && v != null ? v : "";
		}

		/// <summary>A JSON object's members as texts (numbers and booleans as written, nested values as their JSON); null when it is not an object.</summary>
		static Dictionary<string, string> Texts(string text)
		{
			JsonObject obj;
			try { obj = JsonNode.Parse(text) as JsonObject; }
			catch (JsonException) { return null; }
			if (obj == null) return null;
			var data = new Dictionary<string, string>();
			foreach (var p in obj)
			{
				if (p.Value == null) data[p.Key] = "";
				else if (p.Value is JsonValue v && v.TryGetValue(out string s)) data[p.Key] = s;
				else data[p.Key] = p.Value.ToJsonString();
			}
			return data;
		}

		static void Load()
		{
			store = Wire.LoadJson<Store>("matches.json", "matches");
			if (store == null) store = new Store();
			if (store.matches == null) store.matches = new List<Match>();
			store.matches.RemoveAll(m => m == null || m.data == null);
		}

		static void Persist() { Wire.SaveJson("matches.json", store, "matches"); }
	}
}
