// The main menu. Navigate it, change the options (they hold when the game quits there and
// starts again), quit with confirmation, and its music, each driven through the start with typed commands.
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test starts the game on a data folder from HostProcess.NewDataFolder, feeds its typed
	/// commands through HostProcess.FromMenu, and reads back what the "screen" commands print.
	/// </summary>
	public class MenuTests
	{

		[Fact]
		public void NavigateTheMainMenu()
		{
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu(
				"screen",
				"tap Play", "frames 60", "tap Next", "frames 60", "tap Next", "frames 60", "screen",
				"tap Hills", "frames 60", "screen",
				"tap Close", "frames 60", "tap Back", "frames 60", "tap Back", "frames 60", "tap Back", "frames 60",
				"tap Options", "frames 60", "screen", "tap Back", "frames 60",
				"tap MoreGames", "frames 60", "screen", "tap Back", "frames 60",
				"tap Credits", "frames 200", "screen", "tap Back", "frames 300", "screen", "quit"));
			// The asserts read the first printed screen at index 1, so each index here matches the
			// count of "screen" commands so far.
			string[] s = HostProcess.Screens(output);

			Assert.Contains("gui: MainMenu (state MainMenu)", s[1]);
			Assert.Contains("control: Options", s[1]);
			Assert.Contains("gui: SelectLevel (state SelectLevel)", s[2]);
			Assert.Contains("control: Caves", s[2]);
			Assert.Contains("popup: SelectDifficulty", s[3]);
			Assert.Contains("control: Nightmare", s[3]);
			Assert.Contains("gui: Settings (state Settings)", s[4]);
			Assert.Contains("gui: MoreGames (state MoreGames)", s[5]);
			// Credits and the way back are scene changes, so these checks look at the scene line
			// rather than only the gui line.
			Assert.StartsWith("scene: Credits", s[6]);
			Assert.StartsWith("scene: MainMenu", s[7]);
			Assert.Contains("gui: MainMenu (state MainMenu)", s[7]);
		}

		[Fact]
		public void TheOptionsHoldAfterARestart()
		{
			string data = HostProcess.NewDataFolder();
			// The first run's screen is taken before any change, so it shows the defaults; the
			// taps and drags come after it.
			string first = HostProcess.Run(data, HostProcess.FromMenu(
				"tap Options", "frames 60", "screen",
				"tap Gore", "frames 10", "tap Low", "frames 10", "drag Music -150", "drag FX -300", "quit"));
			// This run prints just that one screen, so the whole output is searched.
			Assert.Contains("control: Gore [x]", first);
			Assert.Contains("control: Music [100]", first);

			// The same folder is started again, so this run reads back what the first one kept:
			// the Music drag of -150 took it from 100 to 45, and FX's drag of -300 ended at 0.
			string second = HostProcess.Run(data, HostProcess.FromMenu("tap Options", "frames 60", "screen", "quit"));
			Assert.Contains("control: Gore [ ]", second);
			Assert.Contains("control: Low [x]", second);
			Assert.Contains("control: Standard [ ]", second);
			Assert.Contains("control: Music [45]", second);
			Assert.Contains("control: FX [0]", second);
		}

		[Fact]
		public void EscapeAsksBeforeQuitting()
		{
			// Escape is pressed and released with frames between, and given 60 frames before the
			// screen is read.
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu(
				"key Escape down", "frames 2", "key Escape up", "frames 60", "screen",
				"tap No", "frames 60", "screen",
				"key Escape down", "frames 2", "key Escape up", "frames 60", "tap Yes", "frames 60",
				"screen", "screen"));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("popup: Confirm", s[1]);
			Assert.Contains("popup: none", s[2]);
			Assert.Contains("gui: MainMenu (state MainMenu)", s[2]);
			Assert.Equal(3, s.Length); // Yes ended the program: the last screens never printed
		}

		[Fact]
		public void TheMenuPlaysMusicThatFadesOnASceneChange()
		{
			string output = HostProcess.Run(HostProcess.NewDataFolder(), HostProcess.FromMenu(
				"screen", "tap PlayHills", "frames 5", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			// The pattern captures the music entry's name (an "M - " entry containing Menu) and
			// its printed volume.
			Match before = Regex.Match(s[1], @"sound: (M - [^\n]*Menu[^\n]*) \(volume ([0-9.]+)\)");
			Match after = Regex.Match(s[2], @"sound: (M - [^\n]*Menu[^\n]*) \(volume ([0-9.]+)\)");
			Assert.True(before.Success, s[1]);
			Assert.True(after.Success, s[2]);
			Assert.Equal(before.Groups[1].Value, after.Groups[1].Value);
			// Parsing with the invariant culture reads the printed '.' the same on any machine;
			// five frames after PlayHills, the same track must already be quieter.
			Assert.True(float.Parse(after.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture)
				< float.Parse(before.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
