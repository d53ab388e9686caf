// Issue: the run (issue 7), and the run's part of the kept progress (issue 4). Play from the menu:
// the hills load the InGame scene through the loading screen, the intro can be skipped, and the
// HUD's score and distance grow as the rider slides down the track; pause and resume with the
// countdown, losing the focus pauses, quit from pause; the end of the run: the resurrect offer with
// too few bucks (the popup says so) and with enough, the timer running out, the results and the
// highscore kept; the early-start offer when the item is owned; the skullies of a run kept and
// shown by the next start's menu.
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

		// steering into the side until the last life is lost, trying to resurrect every second
		static string[] DieAndTapResurrect()
		{
			string[] c = new string[61];
			c[0] = "axis Horizontal 1";
			for (int i = 0; i < 30; i++)
			{
				c[1 + i * 2] = "frames 60";
				c[2 + i * 2] = "tap ResurrectButton";
			}
			return c;
		}

		// a tap anywhere on the screen
		static readonly string[] TapScreen = { "key Mouse0 down", "frames 1", "key Mouse0 up", "frames 60" };

		static GameData Saved(string data)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.Load();
			return gd;
		}

		[Fact]
		public void PlayingFromTheMenuRidesDownTheTrack()
		{
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu(
				"tap PlayHills", "frames 400", "screen", "tap SkipIntro", "frames 300", "screen", "frames 300", "screen", "quit"));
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
				"frames 240", "tap Pause", "frames 2", "screen", "frames 240", "tap Resume", "frames 2", "screen",
				"frames 60", "screen", "frames 300", "screen", "focus off", "frames 2", "screen", "focus on", "tap MainMenu", "frames 400", "screen", "quit")));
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
	}
}
