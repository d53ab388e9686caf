// Issue 15: vehicles, power-ups and weather in a run. Each job is played from the start on the hills
// with a seed whose first power-up (15 to 30 s into the run) or first weather is the one the job
// needs: a power-up equips its vehicle; the jetpack flies on its fuel and drops when it is empty;
// the snowmobile rides, jumps and is left behind; the snowball rolls, jumps and breaks out; the
// bird carries the rider and lets go; a blizzard starts, blows and ends, and its start reaches the
// missions (a saved mission to meet a blizzard is completed).
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>HostProcess.Run with the engine's random seed (--seed) and, when given, the platform (--platform).</summary>
	static class SeededHost
	{
		public static string Run(string dataFolder, int seed, params string[] commands)
		{
			return RunOn("Android", dataFolder, seed, commands);
		}

		public static string RunOn(string platform, string dataFolder, int seed, params string[] commands)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
			};
			foreach (string a in new[] { typeof(Host.Session).Assembly.Location, "--data", dataFolder, "--seed", seed.ToString(), "--platform", platform }) info.ArgumentList.Add(a);
			using (Process p = Process.Start(info))
			{
				p.ErrorDataReceived += (s, e) => { };
				p.BeginErrorReadLine();
				foreach (string c in commands) p.StandardInput.WriteLine(c);
				p.StandardInput.Close();
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit(60000);
				return output;
			}
		}
	}

	public class VehiclesTests
	{
		// from the menu into the run on the hills, past the intro, then more commands; the screens printed after
		static string[] Play(int seed, params string[] more)
		{
			return PlayOn("Android", seed, more);
		}

		static string[] PlayOn(string platform, int seed, params string[] more)
		{
			string[] all = HostProcess.FromMenu(new[] { "tap PlayHills", "frames 400", "tap SkipIntro" }.Concat(more).Concat(new[] { "quit" }).ToArray());
			return HostProcess.Screens(SeededHost.RunOn(platform, HostProcess.NewDataFolder(), seed, all)).Skip(1).ToArray();
		}

		// a save whose one active mission is to meet a blizzard (mission 143), for a player who did not sign in
		static string MeetBlizzardSave()
		{
			string data = HostProcess.NewDataFolder();
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			PlayerPrefs.SetInt("GrimmyShowAtLeastOnce", 1);
			GameData gd = new FF_GameData();
			gd.SetActiveMissionsCount(1);
			gd.SetActiveMissionProgress(0, 143, 0, 0, 0, 0f);
			PlayerPrefs.SetString("GameData", gd.EncodeToBase64());
			PlayerPrefs.Save();
			return data;
		}

		static string[] Tap(string key)
		{
			return new[] { "key " + key + " down", "frames 5", "key " + key + " up" };
		}

		[Fact]
		public void APowerUpOnTheTrackEquipsItsVehicle()
		{
			string[] s = Play(0, "frames 900", "screen", "frames 150", "screen");
			Assert.DoesNotContain("text: Jetpack!", s[0]);
			Assert.Contains("text: Jetpack!", s[1]);
		}

		[Fact]
		public void TheJetpackFliesOnItsFuelAndDropsWhenEmpty()
		{
			string[] s = Play(0, "frames 1000", "key X down", "frames 120", "screen", "frames 480", "screen", "frames 50", "screen");
			Assert.Contains("sound: JetpackLoop", s[0]);
			Assert.Contains("sound: JetpackLoop", s[1]);
			Assert.Contains("sound: JetpackNoFuel", s[2]);
			Assert.DoesNotContain("sound: JetpackLoop", s[2]);
		}

		// the rider is on the vehicle 29 s into the run; in the air its loop is still. A swipe (the
		// Space key, on a platform with a keyboard) leaves it behind.
		[Fact]
		public void TheSnowmobileRidesJumpsAndIsLeftBehind()
		{
			string[] s = PlayOn("WindowsPlayer", 6, new[] { "frames 1000", "screen" }.Concat(Tap("X")).Concat(new[] { "frames 30", "screen", "frames 200", "screen" })
				.Concat(Tap("Space")).Concat(new[] { "frames 10", "screen" }).ToArray());
			Assert.Contains("text: Snowmobile!", s[0]);
			Assert.Contains("sound: SnowmobileLoop", s[0]);
			Assert.DoesNotContain("sound: SnowmobileLoop", s[1]);
			Assert.Contains("sound: SnowmobileLoop", s[2]);
			Assert.Contains("sound: SnowmobileImpact", s[3]);
			Assert.Contains("sound: Action_SlidingLoop", s[3]);
		}

		[Fact]
		public void TheSnowballRollsJumpsAndBreaksOut()
		{
			string[] s = Play(5, new[] { "frames 1000", "screen" }.Concat(Tap("X")).Concat(new[] { "frames 30", "screen", "frames 70", "screen", "frames 600", "screen" }).ToArray());
			Assert.Contains("text: Monster!", s[0]);
			Assert.Contains("sound: SnowballRoll", s[0]);
			Assert.DoesNotContain("sound: SnowballRoll", s[1]);
			Assert.Contains("sound: SnowballRoll", s[2]);
			Assert.DoesNotContain("sound: SnowballRoll", s[3]);
			Assert.Contains("sound: Action_SlidingLoop", s[3]);
		}

		[Fact]
		public void TheBirdCarriesTheRiderAndLetsGo()
		{
			string[] s = Play(4, "frames 1060", "screen", "frames 600", "screen");
			Assert.Contains("text: Bird ride!", s[0]);
			Assert.Contains("sound: BirdPickup", s[0]);
			Assert.DoesNotContain("sound: Action_SlidingLoop", s[0]);
			Assert.Contains("sound: Action_SlidingLoop", s[1]);
		}

		// the blizzard comes 48 s into the run; its start completes the mission to meet one
		[Fact]
		public void ABlizzardStartsBlowsAndEndsAndReachesTheMissions()
		{
			string data = MeetBlizzardSave();
			string[] all = HostProcess.FromMenu("tap PlayHills", "frames 400", "tap SkipIntro", "frames 2040", "screen", "frames 120", "screen", "frames 720", "screen", "quit");
			string[] s = HostProcess.Screens(SeededHost.Run(data, 5, all)).Skip(1).ToArray();

			Assert.DoesNotContain("sound: BlizzardLoop", s[0]);
			Assert.Contains("sound: WeatherWarning", s[1]);
			Assert.Contains("sound: BlizzardLoop", s[1]);
			Assert.Contains("text: Ride into 1 blizzards", s[1]);
			Assert.Contains("sound: MissionComplete", s[1]);
			Assert.DoesNotContain("sound: BlizzardLoop", s[2]);
		}
	}
}
