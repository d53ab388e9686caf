// Issue 13: sign-in, leaderboards, analytics. Sign in from the options and sign out; the
// leaderboard screen with the time to its reset; the leaderboards and achievements buttons sign in
// and open the platform's boards; an analytics event reaches the analytics stand-in. Each from the
// start with typed commands; the stand-ins' log lines are read from the host's error output.
using System.Text.RegularExpressions;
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
	}
}
