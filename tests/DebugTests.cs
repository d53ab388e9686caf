// The developer panels and cheat buttons. The CheatConsole (from Settings) wipes the cash and
// steps through the hints, and while it shows, the OnGUI test panels drive the game data, the
// leaderboards (typed into their fields), the player records and the receipt validation against the backend stand-in, the game
// pad tester lists a key and the preloader's button starts the game again; each
// driven through the start with typed commands, the server's side kept in its own folder
// (BACKEND_DATA).
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DebugTests
	{
		static readonly string[] ToConsole = { "tap Options", "frames 60", "tap CheatConsole", "frames 60" };

		static string[] Commands(params string[][] parts)
		{
			int n = 0;
			foreach (string[] p in parts) n += p.Length;
			string[] all = new string[n];
			n = 0;
			foreach (string[] p in parts) { p.CopyTo(all, n); n += p.Length; }
			return all;
		}

		// The skullies the main menu's counter shows on the last screen printed.
		static string Skullies(string output)
		{
			MatchCollection m = Regex.Matches(output, @"text: Skullies\r?\ntext: ([0-9,.]+)");
			return m.Count > 0 ? m[m.Count - 1].Groups[1].Value : "none";
		}

		// The hint the console shows on that screen (the text between the reset buttons and NextHint).
		static string Hint(string screen)
		{
			Match m = Regex.Match(screen, @"text: ResetBucks\r?\ntext: (.*?)\r?\ntext: NextHint");
			return m.Success ? m.Groups[1].Value : "none";
		}

		static GameData Saved(string data)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.Load();
			return gd;
		}

		[Fact]
		public void TheCheatsResetTheCashAndStepThroughTheHints()
		{
			string data = HostProcess.NewDataFolder();
			// signed in to Play Games from the social login offer, so that the next start goes to the menu
			HostProcess.Run(data, "frames 300", "tap Login", "frames 120", "quit");
			GameData gd = Saved(data);
			gd.PlayerSoftCash = 70;
			gd.PlayerHardCash = 30;
			gd.Save();

			string output = HostProcess.Run(data, Commands(new[] { "frames 300", "screen" }, ToConsole, new[] { "screen",
				"tap NextHint", "frames 10", "screen", "tap NextHint", "frames 10", "screen",
				"tap ResetSkullies", "frames 10", "tap ResetBucks", "frames 10",
				"tap Back", "frames 60", "tap Back", "frames 60", "screen", "quit" }));
			string[] s = HostProcess.Screens(output);

			Assert.Equal("70", Skullies(s[1]));
			Assert.Contains("gui: CheatConsole (state CheatConsole)", s[2]);
			Assert.Contains("control: ResetBucks", s[2]);
			Assert.Contains("control: NextHint", s[2]);
			// NextHint walks the hints in order: two presses show two different ones
			Assert.NotEqual("none", Hint(s[3]));
			Assert.NotEqual("none", Hint(s[4]));
			Assert.NotEqual(Hint(s[3]), Hint(s[4]));

			Assert.Contains("gui: MainMenu (state MainMenu)", s[5]);
			Assert.Equal("0", Skullies(s[5]));
			GameData saved = Saved(data);
			Assert.Equal(0, saved.PlayerSoftCash);
			Assert.Equal(0, saved.PlayerHardCash);
		}

		[Fact]
		public void TheDeveloperPanelsDriveTheGameDataAndTheBackend()
		{
			string backend = HostProcess.NewDataFolder();
			string data = HostProcess.NewDataFolder();
			// signed in, with the cloud on, so that the game data's Write to Server reaches the backend
			string output = HostProcess.RunWithBackend(data, backend, Commands(
				new[] { "frames 300", "tap Login", "frames 200", "tap Options", "frames 60", "tap Cloud", "frames 120", "tap Back", "frames 60" },
				ToConsole, new[] { "screen",
				// GameDataTest: both game data initialised; the second one's buttons (the N-th of a label) load, save, write and sync
				"gui Initialize", "gui Initialize", "frames 2", "screen",
				"gui Load 2", "gui Save 2", "gui Write to Server 2", "gui Sync 2",
				"frames 60",
				// LeaderboardTypeTester adds a leaderboard type and lists the types; LeaderboardTester reports a score to it
				"gui Add Leaderboard", "frames 2", "type 5 hills", "type 6 Hills run",
				// a minimum score that is not a number is refused and the form keeps its buttons; emptied, the type is added
				"type 7 ten", "gui Save", "frames 60", "screen", "type 7", "gui Save", "frames 60", "screen",
				"gui Close", "frames 2", "gui List Leaderboards", "frames 60",
				"type 1 local-player", "type 2 Rider", "type 3 hills", "type 4 1234", "gui Add Score", "frames 60",
				// the player records, the session, the item buys and device of SolnoLio, the receipt
				"gui Add Info", "gui Session Start", "gui Send Data", "gui Validate Valid Receipt", "frames 600",
				// the game pad tester lists a key pressed; the preloader's button starts the game again
				"key X down", "frames 1", "key X up", "frames 1", "screen", "gui Start Game", "frames 60", "screen", "quit" }));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("gui: CheatConsole (state CheatConsole)", s[1]);
			Assert.Equal(2, Regex.Matches(s[1], @"button: Initialize\r?\n").Count);
			Assert.Contains("label: Leaderboard Type Manager", s[1]);
			Assert.Contains("label: Receipt Validation (iOS only)", s[1]);
			Assert.Contains("label: Player Info Manager", s[1]);
			Assert.Contains("button: Start Game", s[1]);

			// initialised: both show their Load, Save, Write to Server and Sync
			Assert.DoesNotContain("button: Initialize", s[2]);
			Assert.Equal(2, Regex.Matches(s[2], @"button: Write to Server\r?\n").Count);
			// the second game data's save, kept in the player prefs under the signed-in player, and its write to the server
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			Assert.NotEqual("", PlayerPrefs.GetString("GameData_local-player"));
			Assert.Contains(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("local-player")) + "\t",
				File.ReadAllText(Path.Combine(backend, "saves.txt")));

			Assert.Contains("button: Cancel", s[3]);
			Assert.DoesNotContain("box: Waiting...", s[3]);
			Assert.Contains("label: Result: Ok", s[4]);

			// the list: the backend's leaderboard and the one added, their ranges open both ways; the score reported to it
			Assert.Contains("label: score\n", s[5].Replace("\r", ""));
			Assert.Contains("label: hills\n", s[5].Replace("\r", ""));
			Assert.Contains("label: -2147483648", s[5]);
			Assert.Contains("label: 2147483647", s[5]);
			Assert.Contains("\"hills\":[{\"playerId\":\"local-player\",\"alias\":\"Rider\",\"score\":1234", File.ReadAllText(Path.Combine(backend, "leaderboards.json")));
			Assert.Contains("label: Validate Result: INVALID", s[5]);

			Assert.Contains("field: X\n", s[5].Replace("\r", ""));
			Assert.Contains("gui: MainMenu (state MainMenu)", s[6]);

			string records = File.ReadAllText(Path.Combine(backend, "records.json"));
			Assert.Contains("\"receiptsRefused\":1", records);
			Assert.Contains("\"sessions\":[{\"devId\":\"\"", records);
			Assert.Contains("\"devices\":{\"pp\":{\"devId\":\"pp\",\"platform\":\"platform\",\"model\":\"model\",\"osVersion\":\"1\"", records);
			Assert.Equal(4, Regex.Matches(records, "\"devId\":\"pp\",\"kind\":\"item\"").Count);
			Assert.Contains("\"itemId\":4,\"price\":\"400\"", records);
		}
	}
}
