// Issue 11: versus races against ghosts. Single player: from the main menu's Versus panel the first
// stage shows its requirement, is raced against its ghost from the semaphore start to the finish
// line; a win unlocks the next stage and grants the first win's reward, a loss offers a retry.
// With a friend: a won race is recorded and sent to the friend through the backend stand-in (its
// files in BACKEND_DATA); the friend, a second data folder with the friend's id, finds the match
// among the pending ones and races the sender's recorded race as a ghost; the friend's win is sent
// back and its result shown to the sender. Neither player signs in, so each keeps the id its save
// was given (the friend selector names the friend "1337").
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class VersusTests
	{
		static readonly string[] Fire = { "key LeftControl down", "frames 2", "key LeftControl up", "frames 60" };

		// a fresh data folder where the reaper's one-time warning was already seen
		static string DataFolder()
		{
			string data = HostProcess.NewDataFolder();
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			PlayerPrefs.SetInt("GrimmyShowAtLeastOnce", 1);
			PlayerPrefs.Save();
			return data;
		}

		// a fresh data folder as DataFolder, for the player known to the matches by id
		static string PlayerFolder(string id)
		{
			string data = DataFolder();
			PlayerPrefs.SetString("GamePlayer.FacebookPlayerId", id);
			PlayerPrefs.Save();
			return data;
		}

		// the sender wins the easy race on the board against the friend and sends it
		static readonly string[] SendMatch = { "tap Versus", "frames 60", "tap SelectFriend", "frames 10", "tap RaceFriend", "frames 1600",
			"key LeftControl down", "frames 2", "key LeftControl up", "frames 60", "screen", "tap Yes", "frames 300", "screen", "quit" };

		// the engine's seeds of the sender's start, tried in turn: the match's track seed is drawn from
		// it, and on some tracks a rider who does not steer meets a trap; a lost race sends nothing
		static readonly int[] SenderSeeds = { 4, 5, 8, 2 };

		// the sender's won race, sent from a new data folder (`sender`): the screens
		static string[] Send(string backend, out string sender)
		{
			string[] s = null;
			sender = null;
			foreach (int seed in SenderSeeds)
			{
				sender = PlayerFolder("player-a");
				s = HostProcess.Screens(SeededHost.RunWithBackend(sender, backend, seed, HostProcess.FromMenu(SendMatch)));
				if (s[s.Length - 2].Contains("gui: VersusMultiplayerSendMatch")) break;
			}
			return s;
		}

		// the race time shown on a screen (m:ss.hh)
		static string RaceTime(string screen)
		{
			return System.Text.RegularExpressions.Regex.Match(screen, "text: (\\d:\\d\\d\\.\\d\\d)").Groups[1].Value;
		}

		// the save of a player who did not sign in (its key has no user id), read as the game reads it
		static GameData Saved(string data)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.DecodeFromBase64(PlayerPrefs.GetString("GameData", string.Empty));
			return gd;
		}

		[Fact]
		public void WinningTheFirstStageUnlocksTheNextAndGrantsItsReward()
		{
			string data = DataFolder();
			string[] s = HostProcess.Screens(HostProcess.Run(data, HostProcess.FromMenu(new[] {
				"tap Versus", "frames 60", "screen", "tap Race", "frames 1600", "screen" }
				.Concat(Fire).Concat(new[] { "frames 90", "screen" }).Concat(Fire).Concat(new[] { "screen", "tap MainMenu", "frames 400", "tap Versus", "frames 60", "screen", "quit" }).ToArray())));
			string[] shown = s.Skip(s.Length - 5).ToArray();

			Assert.Contains("gui: Versus (state Versus)", shown[0]);
			Assert.Contains("text: STAGE 1", shown[0]);
			Assert.Contains("text: Requires Level 0", shown[0]);
			Assert.Contains("text: You won!", shown[1]);
			// the places: the player's time first, then the ghost's, no sooner
			Match places = Regex.Match(shown[1], @"text: 1\r?\ntext: (\d:\d\d\.\d\d)\r?\ntext: 2\r?\ntext: (\d:\d\d\.\d\d)\r?\n");
			Assert.True(places.Success, shown[1]);
			Assert.True(string.CompareOrdinal(places.Groups[1].Value, places.Groups[2].Value) <= 0);
			Assert.DoesNotContain("text: 3", shown[1]);
			Assert.Contains("gui: VersusReward", shown[2]);
			Assert.Contains("text: 5 Gems!", shown[2]);
			Assert.Contains("control: PlayAgain", shown[3]);
			Assert.Contains("text: STAGE 2", shown[4]);
			GameData gd = Saved(data);
			Assert.Equal(1, gd.VersusSinglePlayerStage);
			Assert.Equal(5, gd.PlayerHardCash);
		}

		// braking at the start lets the ghost cross the line first
		[Fact]
		public void LosingTheStageOffersARetry()
		{
			string data = DataFolder();
			string[] s = HostProcess.Screens(HostProcess.Run(data, HostProcess.FromMenu(new[] {
				"tap Versus", "frames 60", "tap Race", "frames 250", "key Z down", "frames 150", "key Z up", "frames 1300", "screen" }
				.Concat(Fire).Concat(new[] { "screen", "quit" }).ToArray())));
			string[] shown = s.Skip(s.Length - 2).ToArray();

			Assert.Contains("text: You lost!", shown[0]);
			Assert.Contains("gui: VersusTryAgain", shown[1]);
			Assert.Contains("control: PlayAgain", shown[1]);
			Assert.Equal(0, Saved(data).VersusSinglePlayerStage);
		}

		[Fact]
		public void AWonRaceIsSentToTheFriend()
		{
			string backend = HostProcess.NewDataFolder();
			string sender;
			string[] s = Send(backend, out sender);
			string[] shown = s.Skip(s.Length - 2).ToArray();

			Assert.Contains("gui: VersusMultiplayerSendMatch", shown[0]);
			string time = RaceTime(shown[0]);
			Assert.NotEqual("", time);
			Assert.Contains("gui: MainMenu (state MainMenu)", shown[1]);
			string matches = System.IO.File.ReadAllText(System.IO.Path.Combine(backend, "matches.json"));
			Assert.Contains("\"senderId\":\"player-a\"", matches);
			Assert.Contains("\"receiverId\":\"1337\"", matches);
			Assert.Contains("\"versusId\":\"versus_mp_snowboard_easy\"", matches);
			System.TimeSpan span = System.TimeSpan.ParseExact(time, "m\\:ss\\.ff", System.Globalization.CultureInfo.InvariantCulture);
			Assert.Contains("\"senderEndTimeMs\":\"" + (int)span.TotalMilliseconds + "\"", matches);
			Assert.Matches("\"senderPath\":\"[A-Za-z0-9+/=\\\\u]{500,}\"", matches);
		}

		// the friend races the sender's recorded race (the ghost, without rubber banding) and wins;
		// the sender then sees that the friend did it in the same time
		[Fact]
		public void TheFriendRacesTheSendersGhostAndBothSeeTheResult()
		{
			string backend = HostProcess.NewDataFolder(), sender;
			string[] sent = Send(backend, out sender);
			string time = RaceTime(sent[sent.Length - 2]);
			string[] s = HostProcess.Screens(HostProcess.RunWithBackend(PlayerFolder("1337"), backend, HostProcess.FromMenu(new[] {
				"tap Versus", "frames 60", "tap PendingMatches", "frames 120", "screen", "tap PlayMatch1", "frames 1700", "screen" }
				.Concat(Fire).Concat(new[] { "frames 300", "screen", "quit" }).ToArray())));
			string[] shown = s.Skip(s.Length - 3).ToArray();
			string[] result = HostProcess.Screens(HostProcess.RunWithBackend(sender, backend, HostProcess.FromMenu("tap Versus", "frames 120", "screen", "quit")));

			Assert.Contains("popup: VersusPendingMatchesList", shown[0]);
			Assert.NotEqual("", time);
			Assert.Contains("text: " + time, shown[0]);
			Assert.Contains("text: 1 Attempts", shown[0]);
			Assert.Contains("text: You won!", shown[1]);
			Assert.Contains("gui: MainMenu (state MainMenu)", shown[2]);
			string r = result[result.Length - 1];
			Assert.Contains("popup: VersusFinishedMatch", r);
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(r, "text: " + time).Count);
			Assert.Contains("text: You lost!", r);
			Assert.DoesNotContain("\"matchId\"", System.IO.File.ReadAllText(System.IO.Path.Combine(backend, "matches.json")));
		}
	}
}
