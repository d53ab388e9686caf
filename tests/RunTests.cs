// Issue: the run. Play from the menu: the hills load the InGame scene through the loading screen,
// the intro can be skipped, and the HUD's score and distance grow as the rider slides down the track.
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class RunTests
	{
		// the HUD's first numbers: the score, then the distance
		static int[] Numbers(string screen)
		{
			MatchCollection m = Regex.Matches(screen, @"(?m)^text: ([0-9]+)\r?$");
			return new[] { int.Parse(m[0].Groups[1].Value), int.Parse(m[1].Groups[1].Value) };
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
	}
}
