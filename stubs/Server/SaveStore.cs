// Stand-in for the game's backend web data store: keeps each player's saved GameData (the base64
// text the game sends) by player name and gives it back as it was sent. Requests, by "action":
// wds_read (un), wds_write (un, dt), wds_remove (un); answers "[res]DATA[/res]" (the data held,
// empty when there is none) or "[err]REASON[/err]". The saves live in memory and, when the
// environment variable BACKEND_DATA names a folder, also in its file saves.txt, read at start.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Server
{
	public static class SaveStore
	{
		static readonly object gate = new object();
		static readonly Dictionary<string, string> saves = new Dictionary<string, string>();
		static bool loaded;

		public static void Register()
		{
			lock (gate)
			{
				if (!loaded) { loaded = true; Load(); }
			}
			lock (BackendServer.Handlers)
			{
				BackendServer.Handlers["wds_read"] = Read;
				BackendServer.Handlers["wds_write"] = Write;
				BackendServer.Handlers["wds_remove"] = Remove;
			}
		}

		/// <summary>The player's saved data, or null when there is none (for other parts of the server, e.g. the startup query).</summary>
		public static string Find(string player)
		{
			lock (gate) return player != null && saves.TryGetValue(player, out string data) ? data : null;
		}

		static string Read(Dictionary<string, string> fields)
		{
			string player = Player(fields);
			if (player == null) return Wire.Error("The user name is not set");
			return Wire.Result(Find(player) ?? "");
		}

		static string Write(Dictionary<string, string> fields)
		{
			string player = Player(fields);
			if (player == null) return Wire.Error("The user name is not set");
			if (!fields.TryGetValue("dt", out string data)) return Wire.Error("No data to write");
			lock (gate)
			{
				saves[player] = data;
				Persist();
			}
			return Wire.Result(data);
		}

		static string Remove(Dictionary<string, string> fields)
		{
			string player = Player(fields);
			if (player == null) return Wire.Error("The user name is not set");
			lock (gate)
			{
				if (saves.Remove(player)) Persist();
			}
			return Wire.Result("");
		}

		static string Player(Dictionary<string, string> fields)
		{
			return fields.TryGetValue("un", out string un) && !string.IsNullOrEmpty(un) ? un : null;
		}

		/// <summary>Lines of "PLAYER DATA", each base64 of its UTF-8 text.</summary>
		static void Load()
		{
			string path = Wire.DataPath("saves.txt");
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 2) continue;
				string player = Wire.Decode(p[0]), data = Wire.Decode(p[1]);
				if (player != null && data != null) saves[player] = data;
			}
		}

		static void Persist()
		{
			Wire.Write("saves.txt", () =>
			{
				var sb = new StringBuilder();
				foreach (var p in saves) sb.Append(Wire.Encode(p.Key)).Append('\t').Append(Wire.Encode(p.Value)).Append('\n');
				return sb.ToString();
			}, "saves");
		}
	}
}
