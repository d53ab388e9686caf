// Stand-in for the game's backend player records: keeps what the game reports about the player and
// the device (profile, device info, sessions, player variables, purchases and stats) and refuses
// every App Store receipt. Requests, by "op" (or "action"), with "dt" = fields joined by dots and a
// check value (base64 of the game's Hasher output over the fields before it; verified), texts in
// base64:
//   api    token.playerId.devId.name.userName.m|f.birthdate(ddMMyyyy).email.location.locId
//   adi    token.devId.platform.model.osVersion
//   pib    token.devId.itemId.price                  (an in-app purchase)
//   pvb    token.devId.itemId.price                  (an item bought with the game's currency; price in hundredths)
//   pivar  devId.varName.N.value1[.value2[.value3]]  (adds a row to the variable)
//   puvar  devId.varName.N.value1[.value2[.value3]]  (sets the variable's last row, or adds one)
//   pss    token.devId                               (a session starts)
//   pse    token.devId                               (the device's open session ends)
//   pas    token.playerId.installDate.firstBuyDate.priceUSD.tapjoyValue
// each answered "[res]ok[/res]" or "[err]REASON[/err]";
//   irv    gameId.version.receipt.isTest(1|0)        (no check value) -> "[res]0[/res]": not valid.
// The records live in memory and, when the environment variable BACKEND_DATA names a folder, also
// in its file records.json, read at start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Server
{
	public static class PlayerRecords
	{
		class Player
		{
			public string playerId;
			public string devId;
			public string name;
			public string userName;
			public bool isMale;
			public string birthdate;
			public string email;
			public string location;
			public string locId;
			public DateTime updated;
		}

		class Device
		{
			public string devId;
			public string platform;
			public string model;
			public string osVersion;
			public DateTime updated;
		}

		class Session
		{
			public string devId;
			public DateTime start;
			public DateTime? end;
		}

		class Variable
		{
			public string devId;
			public string name;
			public List<string[]> rows = new List<string[]>();
		}

		class Purchase
		{
			public string devId;
			public string kind;
			public int itemId;
			public string price;
			public DateTime time;
		}

		class Stats
		{
			public string playerId;
			public int installDate;
			public int firstBuyDate;
			public int totalUSD;
			public int totalTapjoy;
			public int reports;
		}

		class Store
		{
			public Dictionary<string, Player> players = new Dictionary<string, Player>();
			public Dictionary<string, Device> devices = new Dictionary<string, Device>();
			public List<Session> sessions = new List<Session>();
			public List<Variable> variables = new List<Variable>();
			public List<Purchase> purchases = new List<Purchase>();
			public Dictionary<string, Stats> stats = new Dictionary<string, Stats>();
			public int receiptsRefused;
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
				BackendServer.Handlers["api"] = AddPlayerInfo;
				BackendServer.Handlers["adi"] = AddDevInfo;
				BackendServer.Handlers["pib"] = form => AddPurchase(form, "item");
				BackendServer.Handlers["pvb"] = form => AddPurchase(form, "vc");
				BackendServer.Handlers["pivar"] = form => SetVariable(form, true);
				BackendServer.Handlers["puvar"] = form => SetVariable(form, false);
				BackendServer.Handlers["pss"] = SessionStart;
				BackendServer.Handlers["pse"] = SessionEnd;
				BackendServer.Handlers["pas"] = AddStats;
				BackendServer.Handlers["irv"] = ValidateReceipt;
			}
		}

		/// <summary>The values of the variable's last row, or null when it has none (for the tests).</summary>
		public static string[] VariableValues(string devId, string name)
		{
			lock (gate)
			{
				if (store == null) Load();
				Variable v = store.variables.FirstOrDefault(x => x.devId == devId && x.name == name);
				return v != null && v.rows.Count > 0 ? (string[])v.rows[v.rows.Count - 1].Clone() : null;
			}
		}

		/// <summary>How many purchases of the kind ("item" or "vc") the device made (for the tests).</summary>
		public static int Purchases(string devId, string kind)
		{
			lock (gate)
			{
				if (store == null) Load();
				return store.purchases.Count(p => p.devId == devId && p.kind == kind);
			}
		}

		static string AddPlayerInfo(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 9, true, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string[] t = Texts(f, 0, 1, 2, 3, 6, 7, 8);
			if (t == null) return Wire.Error("A text field is not base64");
			if (t[0].Length == 0) return Wire.Error("The player has no id");
			if (f[4] != "m" && f[4] != "f") return Wire.Error("The gender is not m or f");
			if (f[5].Length != 8 || !f[5].All(char.IsDigit)) return Wire.Error("The birthdate is not ddMMyyyy");
			lock (gate)
			{
				store.players[t[0]] = new Player
				{
					playerId = t[0], devId = t[1], name = t[2], userName = t[3], isMale = f[4] == "m", birthdate = f[5],
					email = t[4], location = t[5], locId = t[6], updated = DateTime.UtcNow,
				};
				Persist();
			}
			return Wire.Result("ok");
		}

		static string AddDevInfo(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 4, true, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string[] t = Texts(f, 0, 1, 2, 3);
			if (t == null) return Wire.Error("A text field is not base64");
			if (t[0].Length == 0) return Wire.Error("The device has no id");
			lock (gate)
			{
				store.devices[t[0]] = new Device { devId = t[0], platform = t[1], model = t[2], osVersion = t[3], updated = DateTime.UtcNow };
				Persist();
			}
			return Wire.Result("ok");
		}

		static string AddPurchase(Dictionary<string, string> form, string kind)
		{
			string[] f = Wire.Fields(form, 3, true, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string devId = Wire.Decode(f[0]);
			if (devId == null) return Wire.Error("The device id is not base64");
			if (!int.TryParse(f[1], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int itemId)) return Wire.Error("The item id is not a number");
			if (!int.TryParse(f[2], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int price)) return Wire.Error("The price is not a number");
			lock (gate)
			{
				store.purchases.Add(new Purchase { devId = devId, kind = kind, itemId = itemId, price = f[2], time = DateTime.UtcNow });
				Persist();
			}
			return Wire.Result("ok");
		}

		static string SetVariable(Dictionary<string, string> form, bool insert)
		{
			if (!form.TryGetValue("dt", out string dt) || string.IsNullOrEmpty(dt)) return Wire.Error("No data");
			string[] parts = dt.Split('.');
			if (parts.Length < 5 || !int.TryParse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out int n) || n < 1 || n > 3)
				return Wire.Error("The variable has no values");
			if (parts.Length != n + 4) return Wire.Error("Wrong number of fields");
			if (!Wire.CheckValueOk(parts)) return Wire.Error("Wrong check value");
			string devId = Wire.Decode(parts[0]), name = Wire.Decode(parts[1]);
			if (devId == null || name == null) return Wire.Error("A text field is not base64");
			if (name.Length == 0) return Wire.Error("The variable has no name");
			string[] values = new string[n];
			for (int i = 0; i < n; i++)
			{
				values[i] = Wire.Decode(parts[3 + i]);
				if (values[i] == null) return Wire.Error("A value is not base64");
			}
			lock (gate)
			{
				Variable v = store.variables.FirstOrDefault(x => x.devId == devId && x.name == name);
				if (v == null) store.variables.Add(v = new Variable { devId = devId, name = name });
				if (insert || v.rows.Count == 0) v.rows.Add(values);
				else v.rows[v.rows.Count - 1] = values;
				Persist();
			}
			return Wire.Result("ok");
		}

		static string SessionStart(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 1, true, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string devId = Wire.Decode(f[0]);
			if (devId == null) return Wire.Error("The device id is not base64");
			lock (gate)
			{
				DateTime now = DateTime.UtcNow;
				// A session left open by the device ends where the new one starts.
				foreach (Session s in store.sessions.Where(s => s.devId == devId && s.end == null)) s.end = now;
				store.sessions.Add(new Session { devId = devId, start = now });
				Persist();
			}
			return Wire.Result("ok");
		}

		static string SessionEnd(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 1, true, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string devId = Wire.Decode(f[0]);
			if (devId == null) return Wire.Error("The device id is not base64");
			lock (gate)
			{
				Session open = store.sessions.LastOrDefault(s => s.devId == devId && s.end == null);
				if (open == null) return Wire.Error("The device has no open session");
				open.end = DateTime.UtcNow;
				Persist();
			}
			return Wire.Result("ok");
		}

		static string AddStats(Dictionary<string, string> form)
		{
			string[] f = Wire.Fields(form, 5, true, dottedToken: true, out string error);
			if (f == null) return Wire.Error(error);
			string playerId = Wire.Decode(f[0]);
			if (playerId == null) return Wire.Error("The player id is not base64");
			int[] n = new int[4];
			for (int i = 0; i < 4; i++)
				if (!int.TryParse(f[1 + i], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out n[i])) return Wire.Error("A stat is not a number");
			lock (gate)
			{
				if (!store.stats.TryGetValue(playerId, out Stats s)) store.stats[playerId] = s = new Stats { playerId = playerId };
				s.installDate = n[0];
				if (n[1] != 0) s.firstBuyDate = n[1];
				s.totalUSD += n[2];
				s.totalTapjoy += n[3];
				s.reports++;
				Persist();
			}
			return Wire.Result("ok");
		}

		static string ValidateReceipt(Dictionary<string, string> form)
		{
			if (!form.TryGetValue("dt", out string dt) || string.IsNullOrEmpty(dt)) return Wire.Error("No data");
			string[] parts = dt.Split('.');
			if (parts.Length != 4) return Wire.Error("Wrong number of fields");
			if (parts[3] != "0" && parts[3] != "1") return Wire.Error("isTest is not 0 or 1");
			if (parts[2].Length == 0) return Wire.Error("No receipt");
			lock (gate)
			{
				store.receiptsRefused++;
				Persist();
			}
			return Wire.Result("0");
		}

		/// <summary>The decoded base64 fields at the indexes, or null when one is not base64.</summary>
		static string[] Texts(string[] fields, params int[] indexes)
		{
			string[] texts = new string[indexes.Length];
			for (int i = 0; i < indexes.Length; i++)
			{
				texts[i] = Wire.Decode(fields[indexes[i]]);
				if (texts[i] == null) return null;
			}
			return texts;
		}

		static void Load()
		{
			store = Wire.LoadJson<Store>("records.json", "records");
			if (store == null) store = new Store();
		}

		static void Persist() { Wire.SaveJson("records.json", store, "records"); }
	}
}
