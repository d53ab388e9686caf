// The run, and the run's part of the kept progress. Play from the menu:
// the hills on Easy load the InGame scene through the loading screen, the intro can be skipped, and the
// HUD's score and distance grow as the rider slides down the track; pause and resume with the
// countdown, losing the focus pauses, quit from pause; the end of the run: the resurrect offer with
// too few bucks (the popup says so) and with enough, the timer running out, the results, the
// highscore and the run's skullies kept when the player quits on TryAgain, shown by the next
// start's menu; the first play: the intro to its end, then the tutorial track, skipped or run to
// its end; a mystery box collected in the run (boxes lie past 3000 m, so the early start's warp
// takes the rider there; with this seed the rider meets one soon after) is opened after the run,
// before the results, and its reward is kept.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RunTests
	{
		// from the menu to the run, past the intro
		static readonly string[] ToRun = { "tap PlayHills", "frames 400", "tap SkipIntro", "frames 60" };

		// the HUD's first numbers: the score, then the distance
		static int[] Numbers(string screen)
		{
			MatchCollection m = Regex.Matches(screen, @"(?m)^text: ([0-9]+)\r?$");
			return new[] { int.Parse(m[0].Groups[1].Value), int.Parse(m[1].Groups[1].Value) };
		}

		// the number shown after a label's text on a screen
		static string After(string screen, string label)
		{
			Match m = Regex.Match(screen, "text: " + label + @"\r?\ntext: ([0-9,.]+)");
			return m.Success ? m.Groups[1].Value : "none";
		}

		static string[] Commands(params object[] parts)
		{
			var all = new System.Collections.Generic.List<string>();
			foreach (object p in parts)
			{
				if (p is string s) all.Add(s); else all.AddRange((string[])p);
			}
			return all.ToArray();
		}

		// braking until the reaper has taken the last life, trying to resurrect every second
		static string[] DieAndTapResurrect(int seconds)
		{
			string[] c = new string[1 + seconds * 2];
			c[0] = "key Z down";
			for (int i = 0; i < seconds; i++)
			{
				c[1 + i * 2] = "frames 60";
				c[2 + i * 2] = "tap ResurrectButton";
			}
			return c;
		}

		// a tap anywhere on the screen
		static readonly string[] TapScreen = { "key Mouse0 down", "frames 1", "key Mouse0 up", "frames 60" };

		// A new data folder where the reaper's one-time warning was seen in an earlier run, so its popup
		// doesn't stop the run.
		static string GrimmySeen()
		{
			string data = HostProcess.NewDataFolder();
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			PlayerPrefs.SetInt("GrimmyShowAtLeastOnce", 1);
			PlayerPrefs.Save();
			return data;
		}

		// What the start on that folder saved, read as the game reads it; the player didn't sign in, so
		// the progress is kept under the key of no player.
		static GameData Saved(string data)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.DecodeFromBase64(PlayerPrefsWrapper.GetString("GameData", string.Empty));
			return gd;
		}

		// Writes the progress that the next start on that folder reads.
		static void Save(string data, GameData gd)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			PlayerPrefsWrapper.SetString("GameData", gd.EncodeToBase64());
		}

		[Fact]
		public void PlayingFromTheMenuRidesDownTheTrack()
		{
			// the first start's menu: Play, past the boosts, the hills on Easy
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu("tap Play", "frames 60", "tap Next", "frames 60",
				"tap Next", "frames 60", "tap Hills", "frames 60", "tap Easy", "frames 400", "screen", "tap SkipIntro", "frames 300", "screen",
				"frames 300", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			Assert.StartsWith("scene: InGame", s[1]);
			Assert.Contains("control: SkipIntro", s[1]);
			Assert.Contains("gui: Hud (state Hud)", s[2]);
			int[] before = Numbers(s[2]), after = Numbers(s[3]);
			Assert.True(before[1] > 0);
			Assert.True(after[0] > before[0], "score " + before[0] + " -> " + after[0]);
			Assert.True(after[1] > before[1], "distance " + before[1] + " -> " + after[1]);
		}

		[Fact]
		public void PauseResumesWithTheCountdownAndQuitsToTheMenu()
		{
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu(Commands(ToRun,
				"frames 240", "tap Pause", "frames 30", "screen", "frames 240", "tap Resume", "frames 2", "screen",
				"frames 60", "screen", "frames 300", "screen", "focus off", "frames 30", "screen", "focus on", "tap MainMenu", "frames 400", "screen", "quit")));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("gui: InGameMenu (state InGameMenu)", s[1]);
			Assert.Contains("text: Paused", s[1]);
			// back on the HUD, still paused while the countdown runs from 3, then the run goes on
			Assert.Contains("gui: Hud (state Hud)", s[2]);
			Assert.Matches(@"(?m)^text: 3\r?$", s[2]);
			Assert.Matches(@"(?m)^text: 2\r?$", s[3]);
			int[] resumed = Numbers(s[2]), counting = Numbers(s[3]), later = Numbers(s[4]);
			Assert.Equal(resumed[1], counting[1]);
			Assert.True(later[1] > resumed[1], "distance " + resumed[1] + " -> " + later[1]);
			// losing the focus pauses too
			Assert.Contains("gui: InGameMenu (state InGameMenu)", s[5]);
			Assert.StartsWith("scene: MainMenu", s[6]);
		}

		[Fact]
		public void TheEndOfARunOffersResurrectThenShowsTheResultsAndKeepsTheHighscore()
		{
			string data = GrimmySeen();
			string output = HostProcess.Run(data, HostProcess.FromMenu(Commands(ToRun, "frames 600", DieAndTapResurrect(50),
				"screen", "tap No", "frames 300", "screen", TapScreen, TapScreen, TapScreen, "tap OK", "frames 60", "screen", "quit")));
			string[] s = HostProcess.Screens(output);
			// quit on TryAgain: the next start's menu shows the highscore kept
			string menu = HostProcess.Run(data, HostProcess.FromMenu("screen", "quit"));

			// too few bucks: the offer stays, with the popup that says so
			Assert.Contains("gui: Resurrect (state Resurrect)", s[1]);
			Assert.Contains("popup: NotEnoughForResurrect", s[1]);
			Assert.Contains("text: You need more bucks.", s[1]);
			// the timer runs out: the results count the score and the skullies
			Assert.Contains("gui: Result (state Result)", s[2]);
			string collected = Regex.Match(s[2], @"text: Result\r?\ntext: [0-9,]+\r?\ntext: ([0-9,]+)").Groups[1].Value;
			Assert.NotEqual("0", collected);
			Assert.Contains("gui: TryAgain (state TryAgain)", s[3]);
			GameData saved = Saved(data);
			Assert.True(saved.GetHighscore() > 0);
			Assert.Equal(saved.GetHighscore().ToString(), Regex.Match(menu, @"text: Bucks\r?\ntext: [0-9]+\r?\ntext: ([0-9]+)").Groups[1].Value);
			// the skullies of the run kept for the next start
			Assert.Equal(collected, After(menu, "Skullies"));
			Assert.Equal(int.Parse(collected), saved.PlayerSoftCash);
		}

		[Fact]
		public void EnoughBucksResurrectTheRider()
		{
			string data = GrimmySeen();
			GameData gd = Saved(data);
			gd.PlayerHardCash = 10;
			Save(data, gd);
			// the resurrected rider has the reaper far behind it again for some 10 s
			string output = HostProcess.Run(data, HostProcess.FromMenu(Commands(ToRun, DieAndTapResurrect(38), "key Z up", "screen",
				"tap Pause", "frames 2", "tap MainMenu", "frames 400", "screen", "quit")));
			string[] s = HostProcess.Screens(output);

			// the offer costs a buck, the rider is back on the track
			Assert.Contains("gui: Hud (state Hud)", s[1]);
			Assert.Equal("9", After(s[2], "Bucks"));
			Assert.Equal(9, Saved(data).PlayerHardCash);
		}

		[Fact]
		public void ACollectedMysteryBoxIsOpenedAfterTheRun()
		{
			string data = GrimmySeen();
			GameData gd = Saved(data);
			gd.PurchaseItem((int)ConsumableType.LifeBonus, 0, 1);
			Save(data, gd);
			string output = SeededHost.Run(data, 223, HostProcess.FromMenu(Commands(ToRun, "tap EarlyStart", "frames 600", "key Z down",
				"frames 2700", "screen", TapScreen, "frames 120", "screen", TapScreen, "screen", "quit")));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("gui: MysteryBox (state MysteryBox)", s[1]);
			Assert.Contains("text: Tap to open", s[1]);
			// opened: one of the box's rewards, added to the inventory and saved (the extra life is kept
			// for the next run of this start only); which one depends on the frames the box waited
			Match reward = Regex.Match(s[2], @"text: ([0-9]+) (skullies|bucks|shield|clover|safety spring|extra life)\r?\ntext: Tap to continue");
			Assert.True(reward.Success, s[2]);
			GameData kept = Saved(data);
			int count = int.Parse(reward.Groups[1].Value);
			int held = reward.Groups[2].Value switch
			{
				"skullies" => kept.PlayerSoftCash, "bucks" => kept.PlayerHardCash, "shield" => kept.GetItemCount(200),
				"clover" => kept.GetItemCount(205), "safety spring" => kept.GetItemCount(203), _ => count
			};
			Assert.True(held >= count, reward.Value + ": " + held + " kept");
			Assert.Contains("gui: Result (state Result)", s[3]);
		}

		[Fact]
		public void TheFirstPlayOpensWithTheIntroThenTheTutorialWhichCanBeSkipped()
		{
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu("tap TapToPlay", "frames 400", "screen",
				"frames 300", "screen", "frames 300", "screen", "tap SkipTutorial", "frames 60", "screen",
				"tap Pause", "frames 30", "tap Restart", "frames 400", "tap SkipIntro", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			// the cut-scene plays to its end
			Assert.Contains("gui: IntroHud (state IntroHud)", s[1]);
			Assert.Contains("gui: IntroHud (state IntroHud)", s[2]);
			Assert.Contains("control: SkipIntro", s[2]);
			// then no play yet: the tutorial track, with its own HUD
			Assert.Contains("gui: TutorialHud (state TutorialHud)", s[3]);
			Assert.Contains("control: SkipTutorial", s[3]);
			Assert.Contains("gui: Hud (state Hud)", s[4]);
			Assert.DoesNotContain("SkipTutorial", s[4]);
			// once done, a restart goes without it
			Assert.Contains("gui: Hud (state Hud)", s[5]);
		}

		[Fact]
		public void TheTutorialTrackEndsOnTheRunsHud()
		{
			// a jump a second
			string[] jump = { "key X down", "frames 3", "key X up", "frames 57" };
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu(MissionsTests.Commands("tap TapToPlay", "frames 400", "tap SkipIntro",
				"frames 60", "screen", jump, "screen", MissionsTests.Times(4, jump), "screen", "frames 400", "screen", "quit")));
			string[] s = HostProcess.Screens(output);

			// the first step, the first tutorial mission, with the button to press; a jump moves it on,
			// and the tutorial track leaves room for all five
			Assert.Contains("gui: TutorialHud (state TutorialHud)", s[1]);
			Assert.Matches(@"text: Step 1\r?\ntext: Jump 5 times\r?\ntext: 0 / 5", s[1]);
			Assert.Contains("control: TutorialRight", s[1]);
			Assert.Contains("text: 1 / 5", s[2]);
			Assert.DoesNotContain("control: TutorialRight", s[2]);
			Assert.Contains("gui: TutorialHud (state TutorialHud)", s[3]);
			Assert.Contains("text: 5 / 5", s[3]);
			Assert.Contains("gui: Hud (state Hud)", s[4]);

			// the slalom step, once it is the mission to do, shows the brake button it is held with
			string data = MissionsTests.SignedInWithAJumpToGo(0);
			GameData gd = MissionsTests.Load(data);
			gd.SetActiveMissionProgress(0, 2, 0, 0, 0, 0f);
			gd.Save();
			s = HostProcess.Screens(HostProcess.Run(data, "frames 300", "tap Options", "frames 60", "tap Tutorial", "frames 400",
				"tap SkipIntro", "frames 60", "screen", "quit"));
			Assert.Matches(@"text: Step 2\r?\ntext: Slalom 3 times", s[1]);
			Assert.Contains("control: TutorialLeft", s[1]);
			Assert.DoesNotContain("control: TutorialRight", s[1]);
		}
	}
}
