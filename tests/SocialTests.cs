// Sign-in, leaderboards, friends, the player record on the server, analytics. Sign in
// from the options and sign out; sign in from the login popup, the save synced and the menu
// reloaded, after a cancel that left things as they were; the leaderboard screen with the time to
// its reset; the end-of-run score reported, the run HUD's friend to beat, the leaderboard's pages
// of the player's and friends' scores after a retry; the leaderboards and achievements buttons
// sign in and open the platform's boards; a level-up reports its achievement; a bought bucks pack
// recorded on the server; a record made offline sent once the device is back online; an
// analytics event reaches the analytics stand-in. Each from the start with typed commands; the
// stand-ins' log lines are read from the host's error output.
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SocialTests
	{
		// The host's log (standard error) for the commands.
		static string Log(params string[] commands)
		{
			return HostProcess.Log(HostProcess.Start(HostProcess.NewDataFolder(), null), commands);
		}

		[Fact]
		public void SigningInFromTheOptionsAndOutAgain()
		{
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu(
				"tap Options", "frames 60", "screen", "tap SocialLogin", "frames 300", "screen",
				"tap Options", "frames 60", "screen", "tap SocialLogin", "frames 300", "tap Options", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("control: SocialLogin [ ]", s[1]);
			Assert.Contains("gui: MainMenu (state MainMenu)", s[2]);
			Assert.Contains("control: SocialLogin [x]", s[3]);
			Assert.Contains("control: SocialLogin [ ]", s[4]);
		}

		[Fact]
		public void TheLeaderboardScreenTellsTheTimeToItsReset()
		{
			string output = HostProcess.Run(HostProcess.NewDataFolder(),
				"frames 300", "tap Login", "frames 300", "tap Leaderboards", "frames 120", "screen", "quit");
			string s = HostProcess.Screens(output)[1];

			Assert.Contains("gui: Leaderboard (state Leaderboard)", s);
			Assert.Matches(new Regex(@"(?m)^text: Resets in ([0-9]+ days? )?[0-9]+ hours?\r?$"), s);
			Assert.DoesNotContain("control: Retry", s);
		}

		[Fact]
		public void TheBoardButtonsSignInAndOpenThePlatformsBoards()
		{
			string log = Log(HostProcess.FromMenu("tap Leaderboards", "frames 60", "tap Achievements", "frames 60", "quit"));

			Assert.Contains("PlayGameServices.authenticate: signed in as local-player", log);
			Assert.Contains("PlayGameServices.showLeaderboards", log);
			Assert.Contains("PlayGameServices.showAchievements", log);
		}

		[Fact]
		public void AnAnalyticsEventReachesTheAnalyticsService()
		{
			string log = Log(HostProcess.FromMenu("tap MoreGames", "frames 60", "tap MoreGame", "frames 60", "quit"));

			Assert.Contains("FlurryAndroid.logEvent MORE_GAMES {Value=MoreGames}", log);
		}

		[Fact]
		public void SigningInFromTheLoginPopupSyncsTheSaveAndReloadsTheMenuWhereCancelLeftThingsAsTheyWere()
		{
			string backend = HostProcess.NewDataFolder();
			string data = HostProcess.NewDataFolder();
			// a player who keeps the save in the cloud
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			PlayerPrefs.SetInt("UseCloud", 1);
			PlayerPrefs.Save();
			string output = HostProcess.RunWithBackend(data, backend, HostProcess.FromMenu(
				"tap Options", "frames 60", "screen", "tap Back", "frames 60",
				"tap Mob", "frames 30", "screen", "tap Yes", "frames 5", "screen", "frames 300", "screen",
				"tap Options", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			// the offer's cancel: the menu, nobody signed in
			Assert.Contains("control: SocialLogin [ ]", s[1]);
			Assert.Contains("popup: SocialLogin", s[2]);
			// yes: signed in, the save synced with the backend's, the menu loaded again
			Assert.StartsWith("scene: Loading", s[3]);
			Assert.Contains("gui: MainMenu (state MainMenu)", s[4]);
			Assert.Contains("control: SocialLogin [x]", s[5]);
			Assert.Contains(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("local-player")) + "\t",
				File.ReadAllText(Path.Combine(backend, "saves.txt")));
		}

		[Fact]
		public void TheRunsScoreIsReportedAndShownBesideTheFriendsOnesToBeatAndInTheLeaderboardsPages()
		{
			string backend = HostProcess.NewDataFolder();
			string data = HostProcess.NewDataFolder();
			// six friends, whose scores another device reported to the backend
			string[] friends = { "Anna", "Bob", "Cid", "Dee", "Eve", "Fay" };
			int[] scores = { 900, 800, 700, 600, 500, 37 };
			string people = "", rows = "";
			for (int i = 0; i < friends.Length; i++)
			{
				people += "f" + i + "\t" + friends[i] + "\n";
				rows += (i > 0 ? "," : "") + "{\"playerId\":\"f" + i + "\",\"alias\":\"" + friends[i] + "\",\"score\":" + scores[i] + ",\"level\":2,\"seq\":" + (i + 1) + "}";
			}
			File.WriteAllText(Path.Combine(data, "people.txt"), people);
			File.WriteAllText(Path.Combine(backend, "leaderboards.json"), "{\"scores\":{\"score\":[" + rows + "]},\"seq\":6}");
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			PlayerPrefs.SetInt("GrimmyShowAtLeastOnce", 1);
			PlayerPrefs.Save();
			string output = HostProcess.RunWithBackend(data, backend, MissionsTests.Commands("frames 300", "tap Login", "frames 300",
				"tap PlayHills", "frames 400", "tap SkipIntro", "frames 60", "screen",
				"key Z down", "frames 3600", "key Z up", "frames 60", MissionsTests.Times(3, MissionsTests.TapScreen), "tap OK", "frames 60",
				"tap MainMenu", "frames 400", "tap Close", "frames 60",
				"backend off", "tap Leaderboards", "frames 120", "screen", "backend on", "tap Retry", "frames 120", "screen",
				"tap NextPage", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			// the run's HUD: the next friend's score to beat
			Assert.Contains("gui: Hud (state Hud)", s[1]);
			Assert.Matches(@"(?m)^text: 37\r?$", s[1]);
			// the score the run reported
			Match reported = Regex.Match(File.ReadAllText(Path.Combine(backend, "leaderboards.json")),
				"\"playerId\":\"local-player\",\"alias\":\"Player\",\"score\":([0-9]+)");
			Assert.True(reported.Success);
			int score = int.Parse(reported.Groups[1].Value);
			Assert.InRange(score, 38, 499);
			// the backend out of reach: the failure and its retry; then the first page, five friends
			Assert.Contains("text: Could not retrieve leaderboards...", s[2]);
			Assert.Contains("control: Retry", s[2]);
			Assert.DoesNotContain("control: Retry", s[3]);
			Assert.Matches(@"text: 1\r?\ntext: Anna\r?\ntext: 2\r?\ntext: 900", s[3]);
			Assert.Matches(@"text: 5\r?\ntext: Eve\r?\ntext: 2\r?\ntext: 500", s[3]);
			Assert.DoesNotContain("text: Player", s[3]);
			// the next page: the player, then the friend below
			Assert.Matches(@"text: 6\r?\ntext: Player\r?\ntext: 0\r?\ntext: " + score + @"\r?\ntext: 7\r?\ntext: Fay", s[4]);
		}

		[Fact]
		public void ALevelUpReportsItsAchievement()
		{
			string data = MissionsTests.SignedInWithAJumpToGo(0);
			string log = HostProcess.Log(HostProcess.Start(data, null), MissionsTests.Commands("frames 300", MissionsTests.RunToTheResult,
				MissionsTests.Times(3, MissionsTests.TapScreen), "quit"));

			Assert.Contains("PlayGameServices.unlockAchievement YOUR_ACHIEVEMENT_LEVEL_1", log);
			Assert.Contains("ACHIEVEMENT REPORTED: True", log);
		}

		[Fact]
		public void ABoughtBucksPackIsRecordedOnTheServer()
		{
			string backend = HostProcess.NewDataFolder();
			// the only start whose store takes the money: the tests' start-up hook pays
			string output = HostProcess.Output(HostProcess.StartWithHook(HostProcess.NewDataFolder(), backend), HostProcess.FromMenu(
				"tap GetBucks", "frames 60", "tap Bag of bucks", "frames 60", "screen", "quit"));
			string s = HostProcess.Screens(output)[1];
			string records = File.ReadAllText(Path.Combine(backend, "records.json"));

			Assert.Contains("popup: none", s);
			// the pack's $1.99 counted as 2 dollars in the player's stats, with the first buy's date
			Assert.Matches("\"stats\":{\"[^\"]+\":{\"playerId\":\"[^\"]+\",\"installDate\":[1-9][0-9]*,\"firstBuyDate\":[1-9][0-9]*,\"totalUSD\":2,", records);
		}

		[Fact]
		public void ARecordMadeOfflineWaitsAndReachesTheServerOnceTheDeviceIsBackOnline()
		{
			string[] offline = HostProcess.FromMenu("tap Options", "frames 60", "tap CheatConsole", "frames 60",
				"network off", "gui Session Start", "frames 300");
			string stays = HostProcess.NewDataFolder(), back = HostProcess.NewDataFolder();
			HostProcess.RunWithBackend(HostProcess.NewDataFolder(), stays, MissionsTests.Commands(offline, "quit"));
			HostProcess.RunWithBackend(HostProcess.NewDataFolder(), back, MissionsTests.Commands(offline, "network on", "frames 300", "quit"));

			Assert.False(File.Exists(Path.Combine(stays, "records.json")));
			Assert.Contains("\"sessions\":[{\"devId\":\"\",\"start\":", File.ReadAllText(Path.Combine(back, "records.json")));
		}
	}
}
