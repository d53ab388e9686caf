// Missions, level-up and rewards. The three active missions show the same in the menu's
// missions screen, the loading screen and the pause menu, and jumps advance one to completion in
// the HUD; after a run the completed mission's star fills the level bar, the level rises with its
// bonus or a difficulty unlocks, and the mission is replaced, all saved; a shop mission's tag
// opens its popup, which leads to the shop from the end of the run; spending in the shop
// completes a mission, kept across starts with the purchase though its star raises the level in
// the menu; the loading screen's hint fits the player's level. Each driven through the start with
// typed commands, the save prepared through the game's own GameData.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MissionsTests
	{
		// a jump: the X key pressed and released, then the rider lands
		static readonly string[] Jump = { "key X down", "frames 3", "key X up", "frames 50" };

		// a tap anywhere on the screen
		internal static readonly string[] TapScreen = { "key Mouse0 down", "frames 1", "key Mouse0 up", "frames 100" };

		static readonly string[] TapTheTag = { "tap Tag1", "frames 30", "tap Tag2", "frames 30", "tap Tag3", "frames 30" };

		internal static string[] Commands(params object[] parts)
		{
			List<string> all = new List<string>();
			foreach (object p in parts)
			{
				if (p is string s) all.Add(s); else all.AddRange((string[])p);
			}
			return all.ToArray();
		}

		internal static string[] Times(int n, string[] commands)
		{
			return Enumerable.Repeat(commands, n).SelectMany(c => c).ToArray();
		}

		// the missions a screen shows (each one's name, followed by its progress), in name order: a
		// scene fills its slots in the order of its mission lists
		static string[] Missions(string screen)
		{
			return Regex.Matches(screen, @"text: ([^\r\n]+)\r?\ntext: [0-9]+/[0-9]+").Select(m => m.Groups[1].Value).OrderBy(n => n).ToArray();
		}

		internal static GameData Load(string data)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.Load();
			return gd;
		}

		// A start signed in to Play Games (so that later starts go straight to the menu), then the
		// save holds the tutorial's jump mission one jump short of done and two stars of the level's
		// three (levels 0 to 5 take three), beside two missions that braking doesn't advance (20
		// double jumps and, unless given, 10 stomps); the reaper's one-time warning counts as seen,
		// so its popup doesn't stop the run.
		internal static string SignedInWithAJumpToGo(int softCash, int level = 0, int third = 135)
		{
			string data = HostProcess.NewDataFolder();
			HostProcess.Run(data, "frames 300", "tap Login", "frames 120", "quit");
			GameData gd = Load(data);
			PlayerPrefs.SetInt("GrimmyShowAtLeastOnce", 1);
			PlayerPrefs.Save();
			gd.SetActiveMissionsCount(3);
			gd.SetActiveMissionProgress(0, 1, 0, 0, 4, 0.8f);
			gd.SetActiveMissionProgress(1, 133, 0, 0, 0, 0f);
			gd.SetActiveMissionProgress(2, third, 0, 0, 0, 0f);
			gd.CurrentXP = 2;
			gd.Level = level;
			gd.PlayerSoftCash = softCash;
			gd.Save();
			return data;
		}

		// From the menu: the run, the last jump, then braking until the reaper has taken every life
		// and the resurrect offer's timer has run out, with time left for the result's counters.
		internal static readonly string[] RunToTheResult = Commands("tap PlayHills", "frames 400", "tap SkipIntro", "frames 60", Jump,
			"key Z down", "frames 3600", "key Z up", "frames 60", "screen");

		[Fact]
		public void TheThreeMissionsShowEverywhereAndJumpsCompleteOne()
		{
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu(Commands(
				"tap Missions", "frames 60", "screen", "tap Back", "frames 60",
				"tap PlayHills", "frames 25", "screen", "frames 375", "tap SkipIntro", "frames 60",
				Times(6, Jump), "screen", "tap Pause", "frames 60", "screen", "quit")));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("gui: MissionStatus (state MissionStatus)", s[1]);
			string[] menu = Missions(s[1]);
			Assert.Equal(3, menu.Length);
			Assert.StartsWith("scene: LoadingInGame", s[2]);
			Assert.Equal(menu, Missions(s[2]));
			// the jumps complete the tutorial's jump mission, which the HUD announces
			Assert.Contains("Jump 5 times", menu);
			Assert.Matches(@"text: Jump 5 times\r?\ntext: 5/5", s[3]);
			Assert.Contains("gui: InGameMenu (state InGameMenu)", s[4]);
			Assert.Equal(menu, Missions(s[4]));
		}

		[Fact]
		public void ACompletedMissionRaisesTheLevelWithItsBonusAndIsReplaced()
		{
			// the third mission: stay alive for 60 seconds; the second: a lucky break, with three clovers
			string data = SignedInWithAJumpToGo(0, 0, 112);
			GameData held = Load(data);
			held.SetActiveMissionProgress(1, 130, 0, 0, 0, 0f);
			held.AddItemWithoutEvent(205, 0, 3);
			held.Save();
			// seed 1: a swing of the reaper misses by luck
			string output = HostProcess.Output(HostProcess.Start(data, null, "--seed", "1"), Commands("frames 300", RunToTheResult, TapScreen, "screen",
				TapScreen, TapScreen, "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("gui: Result (state Result)", s[1]);
			// the completed missions, then the level bar fills: level 1 and its bonus, a clover
			Assert.Contains("gui: MissionComplete (state MissionComplete)", s[2]);
			Assert.Matches(@"text: Jump 5 times\r?\ntext: 5/5", s[2]);
			Assert.Matches(@"text: Get 1 lucky breaks\r?\ntext: 1/1", s[2]);
			Assert.Contains("gui: LevelUp (state LevelUp)", s[3]);
			Assert.Contains("text: Lucky clover", s[3]);
			Assert.DoesNotContain("Jump 5 times", s[3]);

			GameData gd = Load(data);
			Assert.Equal(1, gd.Level);
			Assert.Contains(1, gd.GetCompletedMissions());
			Assert.DoesNotContain(gd.GetActiveMissionProgress(), p => p.id == 1);
			// the clover spent on the lucky break, and the level's bonus clover
			Assert.Equal(3, gd.GetItemCount(205));
			// the longest life of the run (the reaper catches the braking rider) counts its seconds
			Assert.InRange(gd.GetActiveMissionProgress().Single(p => p.id == 112).progress, 5, 59);
		}

		[Fact]
		public void ReachingLevelFiveUnlocksTheNormalDifficulty()
		{
			string data = SignedInWithAJumpToGo(0, 4);
			string output = HostProcess.Run(data, Commands("frames 300", RunToTheResult, Times(3, TapScreen), "frames 120", "screen",
				TapScreen, "screen", "quit"));
			string[] s = HostProcess.Screens(output);
			Assert.Contains("gui: LevelUnlock (state LevelUnlock)", s[2]);
			// a tap goes on
			Assert.Contains("gui: Incentives (state Incentives)", s[3]);
			Assert.Equal(5, Load(data).Level);

			// the menu's difficulty choice: Hard stays locked, Normal plays
			output = HostProcess.Run(data, "frames 300", "tap Close", "frames 60", "tap Play", "frames 60", "tap Next", "frames 60",
				"tap Next", "frames 60", "tap Hills", "frames 60", "tap Hard", "frames 60", "screen", "tap Normal", "frames 30", "screen", "quit");
			s = HostProcess.Screens(output);
			Assert.Contains("popup: SelectDifficulty", s[1]);
			Assert.StartsWith("scene: LoadingInGame", s[2]);
		}

		[Fact]
		public void AShopMissionsTagOpensItsPopupAndLeadsToTheShop()
		{
			// the third mission: buy an upgrade in the shop, with skullies enough for a magnet
			string data = SignedInWithAJumpToGo(1600, 0, 200);
			// the menu's missions screen shows its tag and popup too, while the mission is still to do
			string output = HostProcess.Run(data, Commands("frames 300", "tap Missions", "frames 60", TapTheTag, "screen", "quit"));
			Assert.Contains("popup: TaggedMission", output);
			Assert.Contains("text: Upgrades are in the shop. Go there now?", output);

			// at the end of the run, the shop mission's tag: its popup, and Yes goes to the shop's
			// upgrades (only the tag of a mission that has one shows, and can be tapped); the magnet
			// bought there is kept, and completes the mission
			output = HostProcess.Run(data, Commands("frames 300", RunToTheResult, Times(5, TapScreen), "tap OK", "frames 60", "screen",
				TapTheTag, "screen", "tap Yes", "frames 60", "screen", "tap Magnet", "frames 30", "tap Yes", "frames 60", "tap Back", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);
			Assert.Contains("gui: TryAgain (state TryAgain)", s[2]);
			Assert.Matches(@"control: Tag[0-9]", s[2]);
			Assert.Contains("popup: TaggedMission", s[3]);
			Assert.Contains("text: Upgrades are in the shop. Go there now?", s[3]);
			Assert.Contains("gui: Shop (state Shop)", s[4]);
			Assert.Contains("control: Magnet", s[4]);
			Assert.Contains("gui: TryAgain (state TryAgain)", s[5]);
			Assert.Matches(@"text: Buy 1 upgrades\r?\ntext: 1/1", s[5]);
			Assert.True(Load(data).IsItemPurchased(106));
		}

		[Fact]
		public void SpendingInTheShopCompletesAMissionThatIsKept()
		{
			string data = HostProcess.NewDataFolder();
			HostProcess.Run(data, "frames 300", "tap Login", "frames 120", "quit");
			GameData gd = Load(data);
			gd.SetActiveMissionsCount(1);
			gd.SetActiveMissionProgress(0, 201, 0, 0, 0, 0f);
			gd.PlayerSoftCash = 5000;
			// its star fills the level bar while in the menu
			gd.CurrentXP = 2;
			gd.Save();

			// a hat for 2,000 skullies: the purchase is kept though the mission's star raises the level
			string[] toHats = { "frames 300", "tap Play", "frames 60", "tap Hat", "frames 60" };
			HostProcess.Run(data, Commands(toHats, "tap Beanie", "frames 30", "tap Yes", "frames 30", "quit"));
			Assert.Equal(3000, Load(data).PlayerSoftCash);

			// another; a third, with no bucks left for it, leads to the shop's money, and back; then
			// off to a run; the next start's missions screen has the mission done
			string shop = HostProcess.Run(data, Commands(toHats, "tap Top hat", "frames 30", "tap Yes", "frames 30",
				"tap Viking helmet", "frames 30", "tap Yes", "frames 30", "tap Yes", "frames 60", "screen", "tap Back", "frames 60",
				"tap Back", "frames 60", "tap Back", "frames 60", "tap PlayHills", "frames 30", "quit"));
			Assert.Contains("gui: Shop (state Shop)", shop);
			Assert.Contains("control: Pile of skullies", shop);
			string output = HostProcess.Run(data, "frames 300", "tap Missions", "frames 60", "screen", "quit");
			Assert.Matches(@"text: Spend 500 skullies in the shop\r?\ntext: 500/500", output);
		}

		[Fact]
		public void TheLoadingScreenShowsAHintForThePlayersLevel()
		{
			string data = HostProcess.NewDataFolder();
			HostProcess.Run(data, "frames 300", "tap Login", "frames 120", "quit");
			GameData gd = Load(data);
			gd.Level = 8;
			gd.Save();

			string output = HostProcess.Run(data, "frames 300", "tap PlayHills", "frames 25", "screen", "quit");
			Assert.StartsWith("scene: LoadingInGame", HostProcess.Screens(output)[1]);
			// the hints of level 8, the nearest level of the hints at or above the player's
			Assert.Matches("text: (On a jetpack, hold jump to fly and swipe to let it go.|Snowmobiles and snowballs smash through traps until they break.)", output);
		}
	}
}
