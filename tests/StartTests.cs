// Start the game. The splash moves on to Startup, which loads the settings, and then to the
// main menu; a second start finds the settings that the first one saved.
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartReachesTheMainMenuAndASecondStartFindsTheSettings()
		{
			string data = HostProcess.NewDataFolder();

			string first = HostProcess.Run(data, "screen", "frames 300", "screen", "quit");
			Assert.StartsWith("scene: Splash", first);
			Assert.Contains("scene: MainMenu", first);

			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			Assert.Equal(1, PlayerPrefs.GetInt("SessionsCount"));
			string firstStart = PlayerPrefs.GetString("FirstStartDate");
			Assert.NotEqual("", firstStart);

			HostProcess.Run(data, "frames 300", "quit");
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			Assert.Equal(2, PlayerPrefs.GetInt("SessionsCount"));
			Assert.Equal(firstStart, PlayerPrefs.GetString("FirstStartDate"));
		}
	}
}
