// Versus races against ghosts. Single player: from the main menu's Versus panel the first
// stage shows its requirement, is raced against its ghost from the semaphore start to the finish
// line; a win unlocks the next stage and grants the first win's reward, a loss offers a retry.
// A race against a friend is "coming soon".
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
			Assert.Contains("text: Coming soon", shown[0]);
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
	}
}
