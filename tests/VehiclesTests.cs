// Issue 15: vehicles, power-ups and weather in a run. Each job is played from the start on the hills
// with a seed whose first power-up that the rider meets, or first weather, is the one the job needs;
// where it can, a test finds the moment it waits for among screens taken every half second, so the
// run's timing may shift a little. A power-up equips its vehicle; the jetpack flies on its fuel and
// drops when it is empty; the snowmobile rides, jumps and is left behind; the snowball rolls, jumps
// and breaks out; the bird carries the rider and lets go; a blizzard starts, blows and ends, and its
// start reaches the missions (a saved mission to meet a blizzard is completed).
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>HostProcess.Run with the engine's random seed (--seed) and, when given, the platform (--platform) or the backend's folder.</summary>
	static class SeededHost
	{
		public static string Run(string dataFolder, int seed, params string[] commands)
		{
			return RunOn("Android", dataFolder, seed, commands);
		}

		public static string RunOn(string platform, string dataFolder, int seed, params string[] commands)
		{
			return Start(platform, dataFolder, null, seed, commands);
		}

		/// <summary>As HostProcess.RunWithBackend, with the engine's random seed.</summary>
		public static string RunWithBackend(string dataFolder, string backendData, int seed, params string[] commands)
		{
			return Start("Android", dataFolder, backendData, seed, commands);
		}

		static string Start(string platform, string dataFolder, string backendData, int seed, string[] commands)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
			};
			if (backendData != null) info.Environment["BACKEND_DATA"] = backendData;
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

		// a screen every `every` frames for `frames` frames
		static string[] Watch(int frames, int every)
		{
			return Enumerable.Range(0, frames / every).SelectMany(i => new[] { "frames " + every, "screen" }).ToArray();
		}

		// the first screen from `from` on that shows `what`, or -1
		static int First(string[] s, string what, int from = 0)
		{
			for (int i = from; i < s.Length; i++) if (s[i].Contains(what)) return i;
			return -1;
		}

		// the power-up comes on the chunk made some 8 s into the run; the rider reaches it 15 to 20 s later
		[Fact]
		public void APowerUpOnTheTrackEquipsItsVehicle()
		{
			string[] s = Play(17, Watch(1500, 30));
			int equipped = First(s, "text: Jetpack!");
			Assert.InRange(equipped, 1, s.Length - 1);
			Assert.Contains("sound: JetpackPickup", s[equipped]);
		}

		[Fact]
		public void TheJetpackFliesOnItsFuelAndDropsWhenEmpty()
		{
			string[] s = Play(17, new[] { "frames 1080", "screen", "key X down" }.Concat(Watch(900, 30)).ToArray());
			Assert.Contains("text: Jetpack!", s[0]);
			int flying = First(s, "sound: JetpackLoop"), empty = First(s, "sound: JetpackNoFuel");
			Assert.InRange(flying, 1, s.Length - 1);
			Assert.InRange(empty, flying + 10, s.Length - 1);
			Assert.DoesNotContain("sound: JetpackLoop", s[empty]);
		}

		// the rider is on the vehicle 17 s into the run; in the air its loop is still. A swipe (the
		// Space key, on a platform with a keyboard) leaves it behind.
		[Fact]
		public void TheSnowmobileRidesJumpsAndIsLeftBehind()
		{
			string[] s = PlayOn("WindowsPlayer", 7, new[] { "frames 1080", "screen" }.Concat(Tap("X")).Concat(new[] { "frames 30", "screen", "frames 200", "screen" })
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
			string[] s = Play(9, new[] { "frames 1080", "screen" }.Concat(Tap("X")).Concat(new[] { "frames 30", "screen", "frames 70", "screen" }).Concat(Watch(900, 30)).ToArray());
			Assert.Contains("text: Monster!", s[0]);
			Assert.Contains("sound: SnowballRoll", s[0]);
			Assert.DoesNotContain("sound: SnowballRoll", s[1]);
			Assert.Contains("sound: SnowballRoll", s[2]);
			int broken = s.Skip(3).ToList().FindIndex(x => !x.Contains("sound: SnowballRoll"));
			Assert.True(broken >= 0);
			Assert.Contains("sound: Action_SlidingLoop", s[3 + broken]);
		}

		// half a second after the pickup the board's sliding is still
		[Fact]
		public void TheBirdCarriesTheRiderAndLetsGo()
		{
			string[] s = Play(6, Watch(1800, 30));
			int carried = First(s, "text: Bird ride!");
			Assert.InRange(carried, 1, s.Length - 1);
			Assert.Contains("sound: BirdPickup", s[carried]);
			Assert.DoesNotContain("sound: Action_SlidingLoop", s[carried + 1]);
			Assert.True(First(s, "sound: Action_SlidingLoop", carried + 1) > carried + 1);
		}

		// the blizzard comes some 45 s into the run and blows for 20 s; its start completes the mission to meet one
		[Fact]
		public void ABlizzardStartsBlowsAndEndsAndReachesTheMissions()
		{
			string data = MeetBlizzardSave();
			string[] all = HostProcess.FromMenu(new[] { "tap PlayHills", "frames 400", "tap SkipIntro" }.Concat(Watch(4200, 30)).Concat(new[] { "quit" }).ToArray());
			string[] s = HostProcess.Screens(SeededHost.Run(data, 40, all)).Skip(1).ToArray();

			int blowing = First(s, "sound: BlizzardLoop");
			Assert.InRange(blowing, 1, s.Length - 1);
			Assert.Contains("sound: WeatherWarning", s[blowing]);
			int met = First(s, "text: Ride into 1 blizzards");
			Assert.InRange(met, blowing, blowing + 2);
			Assert.Contains("sound: MissionComplete", s[met]);
			Assert.True(s.Skip(blowing).Any(x => !x.Contains("sound: BlizzardLoop")));
		}
	}
}
