// Save data. The progress syncs with the cloud and reaches a second device, a reset wipes
// it here and on the server, and what the menu changes is kept across starts; each driven through
// the start with typed commands, the server's side kept in its own folder (BACKEND_DATA).
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SaveDataTests
	{
		// the first start: signs in to Play Games from the social login offer (kept for later starts)
		static readonly string[] SignIn = { "frames 300", "tap Login", "frames 120", "quit" };

		// a later start the same day, signed in: the daily reward, then the main menu
		static readonly string[] DailyReward = { "frames 300", "tap OK", "frames 60" };

		// switching the cloud on in the options and back to the menu
		static readonly string[] CloudOn = { "tap Options", "frames 60", "tap Cloud", "frames 60", "tap Back", "frames 60" };

		// a run of the hills, left from its pause menu for the main menu
		static readonly string[] RunAndBack = { "tap PlayHills", "frames 400", "tap SkipIntro", "frames 600", "tap Pause", "frames 60", "tap MainMenu", "frames 600", "tap Close", "frames 60" };

		// GD_SyncManager's interval (300 s) and a little more, at 60 frames a second
		const string UntilSynced = "frames 18100";

		static string[] Commands(params string[][] parts)
		{
			int n = 0;
			foreach (string[] p in parts) n += p.Length;
			string[] all = new string[n];
			n = 0;
			foreach (string[] p in parts) { p.CopyTo(all, n); n += p.Length; }
			return all;
		}

		// The last daily reward moves to yesterday, through the game's own save, as if a day went by.
		static void ADayGoesBy(string data)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.Load();
			gd.LastDailyReward = DateTime.Now.Date.AddDays(-1);
			gd.Save();
		}

		// What the save of the start on that folder holds, read as the game reads it.
		static GameData Saved(string data)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.Load();
			return gd;
		}

		// The skullies the main menu's counter shows on the last screen printed.
		static string Skullies(string output)
		{
			MatchCollection m = Regex.Matches(output, @"text: Skullies\r?\ntext: ([0-9,.]+)");
			return m.Count > 0 ? m[m.Count - 1].Groups[1].Value : "none";
		}

		static bool ServerKeepsSaveOf(string backend, string player)
		{
			string path = Path.Combine(backend, "saves.txt");
			return File.Exists(path) && File.ReadAllText(path).Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes(player)) + "\t");
		}

		[Fact]
		public void TheCloudSyncReachesASecondDevice()
		{
			string backend = HostProcess.NewDataFolder();
			string first = HostProcess.NewDataFolder();
			HostProcess.RunWithBackend(first, backend, SignIn);
			ADayGoesBy(first);
			// the reward, the cloud on, a run left from its pause menu for the menu, and GD_SyncManager's sync
			// (off during the run) writes the progress to the server
			string a = HostProcess.RunWithBackend(first, backend, Commands(DailyReward, CloudOn, RunAndBack, new[] { UntilSynced, "screen", "quit" }));
			Assert.Equal("100", Skullies(a));
			Assert.True(ServerKeepsSaveOf(backend, "local-player"));

			// the second device: the Cloud checkbox signs in and syncs, the merge takes the server's cash
			string second = HostProcess.NewDataFolder();
			string b = HostProcess.RunWithBackend(second, backend, "frames 300", "tap Cancel", "frames 60", "tap Options", "frames 60",
				"tap Cloud", "frames 60", "screen", "tap Back", "frames 60", "screen", "quit");
			Assert.Contains("control: Cloud [x]", b);
			Assert.Equal("100", Skullies(b));
			Assert.Equal(100, Saved(second).PlayerSoftCash);
		}

		[Fact]
		public void ResetProgressWipesItHereAndOnTheServer()
		{
			string backend = HostProcess.NewDataFolder();
			string first = HostProcess.NewDataFolder();
			HostProcess.RunWithBackend(first, backend, SignIn);
			ADayGoesBy(first);
			string a = HostProcess.RunWithBackend(first, backend, Commands(DailyReward, CloudOn, new[] { UntilSynced, "screen",
				"tap Options", "frames 60", "tap CheatConsole", "frames 60", "screen", "tap ResetProgress", "frames 60",
				"tap Back", "frames 60", "tap Back", "frames 60", "screen", "quit" }));
			Assert.Contains("gui: CheatConsole (state CheatConsole)", a);
			Assert.Equal("0", Skullies(a));
			Assert.Equal(0, Saved(first).PlayerSoftCash);

			// the server's copy was wiped too: a second device syncing gets nothing back
			string second = HostProcess.NewDataFolder();
			string b = HostProcess.RunWithBackend(second, backend, "frames 300", "tap Cancel", "frames 60", "tap Options", "frames 60",
				"tap Cloud", "frames 60", "tap Back", "frames 60", "screen", "quit");
			Assert.Equal("0", Skullies(b));
			Assert.Equal(0, Saved(second).PlayerSoftCash);
		}

		[Fact]
		public void TheProgressIsKeptAcrossStarts()
		{
			string data = HostProcess.NewDataFolder();
			HostProcess.Run(data, SignIn);
			ADayGoesBy(data);
			string rewarded = HostProcess.Run(data, "frames 300", "screen", "tap OK", "frames 60", "screen", "quit");
			Assert.Contains("popup: DailyReward", rewarded);
			Assert.Equal("100", Skullies(rewarded));

			// kept in the player prefs, encoded as the game does, and shown by the next start
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			string saved = PlayerPrefs.GetString("GameData_local-player");
			Assert.NotEqual("", saved);
			Assert.DoesNotContain("PlayerSoftCash", saved);
			string later = HostProcess.Run(data, "frames 300", "screen", "quit");
			Assert.Contains("popup: none", later);
			Assert.Equal("100", Skullies(later));
			Assert.Equal(100, Saved(data).PlayerSoftCash);
		}
	}
}
