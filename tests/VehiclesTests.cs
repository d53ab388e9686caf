// Vehicles, power-ups and weather in a run. Each job is played from the start on the hills
// as a player would: the rider is steered to the middle of the road, where power-ups stand, and
// each test waits, screen by screen, for what it needs: the first power-up or weather of a seed is
// drawn at random, so a test tries seeds in turn (one that gave it first) until the run brings the
// vehicle or the weather the job needs. A power-up equips its vehicle; the jetpack flies on its fuel
// (held at the height where skullies, and in a jetpack mob run fuel, are spawned in the air, it collects them) and drops when it is empty; the snowmobile rides, jumps and is left behind, or meets a trap and crashes to pieces; the snowball rolls,
// jumps and breaks out; the bird carries the rider and lets go; a blizzard starts, blows and ends,
// and its start reaches the missions (a saved mission to meet a blizzard is completed); a meteor shower
// starts, its meteors fall and explode on the track, and it ends; a lightning bolt electrocutes the rider.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>HostProcess.Run with the engine's random seed (--seed).</summary>
	static class SeededHost
	{
		public static string Run(string dataFolder, int seed, params string[] commands)
		{
			return Start("Android", dataFolder, null, seed, commands);
		}

		static string Start(string platform, string dataFolder, string backendData, int seed, string[] commands)
		{
			return HostProcess.Output(HostProcess.Start(dataFolder, backendData, "--seed", seed.ToString(), "--platform", platform), commands);
		}
	}

	/// <summary>
	/// A run played while it goes: the host started with a seed (and platform), commands written to it
	/// and each screen read back as it comes, the rider steered to the middle of the road.
	/// </summary>
	sealed class SteeredRun : System.IDisposable
	{
		static readonly string[] VehicleTexts = { "text: Jetpack!", "text: Snowmobile!", "text: Monster!", "text: Bird ride!" };
		readonly Process process;
		float lastSide;

		public SteeredRun(string platform, string dataFolder, int seed) : this(platform, dataFolder, null, seed, HostProcess.FromMenu("tap PlayHills", "frames 400", "tap SkipIntro"))
		{
		}

		/// <summary>The run the start commands open, the backend's files in backendData when given.</summary>
		public SteeredRun(string platform, string dataFolder, string backendData, int seed, string[] start)
		{
			process = HostProcess.Start(dataFolder, backendData, "--seed", seed.ToString(), "--platform", platform);
			process.ErrorDataReceived += (s, e) => { };
			process.BeginErrorReadLine();
			Send(start);
		}

		public void Send(params string[] commands)
		{
			foreach (string c in commands) process.StandardInput.WriteLine(c);
			process.StandardInput.Flush();
		}

		/// <summary>Runs the frames, then the screen; an unknown command after it answers a line that marks its end.</summary>
		public string Screen(int frames)
		{
			Send("frames " + frames, "screen", "end-of-screen");
			var screen = new System.Text.StringBuilder();
			for (string line = process.StandardOutput.ReadLine(); line != null && line != "unknown command: end-of-screen"; line = process.StandardOutput.ReadLine())
				screen.AppendLine(line);
			return screen.ToString();
		}

		/// <summary>
		/// Rides up to `frames` frames, a screen every 10, steering against the rider's place across the
		/// road (less `offset`) and its drift (unless `steer` is false), until a screen shows `until`; the screens seen.
		/// </summary>
		public List<string> Ride(int frames, System.Func<string, bool> until, bool steer = true, float offset = 0f)
		{
			var screens = new List<string>();
			for (int n = 0; n < frames; n += 10)
			{
				string screen = Screen(10);
				screens.Add(screen);
				Match side = Regex.Match(screen, "^rider: .*side (-?[0-9.]+)", RegexOptions.Multiline);
				if (side.Success && steer)
				{
					float now = float.Parse(side.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
					Send("axis Horizontal " + Mathf.Clamp(-0.15f * (now - offset) - (now - lastSide), -1f, 1f).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
					lastSide = now;
				}
				if (until(screen)) break;
			}
			return screens;
		}

		/// <summary>
		/// The run of the first seed whose first vehicle, its text shown within 30 s, is the one `text`
		/// names, each seed's run on a new data folder; the screens up to it.
		/// </summary>
		public static SteeredRun Meeting(string text, string platform, int[] seeds, out List<string> screens)
		{
			foreach (int seed in seeds)
			{
				var run = new SteeredRun(platform, HostProcess.NewDataFolder(), seed);
				screens = run.Ride(1800, x => VehicleTexts.Any(x.Contains));
				if (screens.Last().Contains(text) && VehicleTexts.Any(screens.Last().Contains)) return run;
				run.Dispose();
			}
			throw new Xunit.Sdk.XunitException("no seed's first vehicle is " + text);
		}

		public void Dispose()
		{
			try
			{
				Send("quit");
				process.StandardInput.Close();
				process.StandardOutput.ReadToEnd();
			}
			catch (IOException) { }
			if (!process.WaitForExit(20000)) process.Kill();
			process.Dispose();
		}
	}

	public class VehiclesTests
	{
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

		// one of the rider's numbers on a screen
		static float Rider(string screen, string name)
		{
			return float.Parse(Regex.Match(screen, "^rider: .*" + name + " (-?[0-9.]+)", RegexOptions.Multiline).Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
		}

		// jump held below the 40 m where skullies and fuel are spawned in the air and let go above it, until the fuel runs out
		static List<string> Hover(SteeredRun run, int frames, System.Func<string, bool> until = null)
		{
			return run.Ride(frames, x =>
			{
				run.Send("key X " + (Rider(x, "height") < 40f ? "down" : "up"));
				return x.Contains("sound: JetpackNoFuel") || (until != null && until(x));
			});
		}

		// a mob run whose rider starts on a jetpack (the shipped first mob, its vehicle changed): fuel is
		// spawned in the air, and the hovering rider picks it up (the jetpack's pickup sound, first heard at the start)
		[Fact]
		public void AJetpackMobRunSpawnsFuelInTheAir()
		{
			using (SteeredRun run = MobRun("JETPACK", 15))
			{
				List<string> s = Hover(run, 1200, x => Rider(x, "height") > 30f && x.Contains("sound: JetpackPickup"));
				Assert.Contains("sound: JetpackPickup", s[0]);
				Assert.Contains("sound: JetpackPickup", s.Last());
				Assert.True(Rider(s.Last(), "height") > 30f);
				Assert.DoesNotContain(s, x => x.Contains("sound: JetpackNoFuel"));
			}
		}

		// the shipped first mob (2000 m long) with its vehicle changed, played from the menu's Mob panel
		static SteeredRun MobRun(string vehicle, int seed)
		{
			string backend = MobTests.Backend(mob => mob["requirements"]["vehicle"] = vehicle);
			return new SteeredRun("Android", HostProcess.NewDataFolder(), backend, seed,
				new[] { "frames 300", "tap Login", "frames 300", "tap Mob", "frames 60", "tap TakeChallenge", "frames 400", "tap Go" });
		}

		// in a mob run that asks for the bird, the bird never tires: it lets go only before a roof or in a
		// portal, and the mob then blows up the rider left without it. Seed 8's hills bring a tunnel
		// (tunnels and portals come past 1000 m), seed 5's a portal first, into which the bird flies.
		// Nor does a plain run's bird power-up come under a roof: seed 178's sprinting rider (the jump
		// held, pressed again every 40 screens) rides the hills' tunnel without a bird.
		[Fact]
		public void TheBirdLetsGoBeforeATunnelAndInAPortal()
		{
			using (SteeredRun run = MobRun("BIRD", 8))
			{
				List<string> s = run.Ride(2000, x => !x.Contains("rider: USING_BIRD"));
				Assert.Contains("sound: BirdPickup", s[0]);
				Assert.DoesNotContain(s.Take(s.Count - 1), x => !x.Contains("rider: USING_BIRD"));
				Assert.Matches("walls Hill, roof in 1[0-9]{2} m\\r?\\n", s.Last());
				Assert.Contains("sound: Explode", run.Ride(30, x => x.Contains("sound: Explode")).Last());
			}
			using (SteeredRun run = MobRun("BIRD", 5))
			{
				List<string> s = run.Ride(2400, x => x.Contains("in the portal"));
				Assert.Contains("rider: USING_BIRD", s[s.Count - 2]);
				Assert.DoesNotContain(s.Take(s.Count - 1), x => x.Contains(", roof in"));
				s = run.Ride(100, x => !Regex.IsMatch(x, "rider: (USING_BIRD|PORTAL_ENTER|SLIDING_VEHICLE_SWITCH)"));
				Assert.Contains("in the portal", s.Last());
				Assert.Contains("sound: Explode", run.Ride(30, x => x.Contains("sound: Explode")).Last());
			}
			using (var run = new SteeredRun("Android", HostProcess.NewDataFolder(), 178))
			{
				var s = new List<string>();
				for (int i = 0; i < 7; i++)
				{
					run.Send("key X up", "key X down");
					s.AddRange(run.Ride(400, x => false, false));
				}
				Assert.Contains(s, x => Regex.IsMatch(x, "walls Cave\\r?\\n"));
				Assert.DoesNotContain(s, x => x.Contains("rider: USING_BIRD") && x.Contains("walls Cave"));
			}
		}

		static void Tap(SteeredRun run, string key)
		{
			run.Send("key " + key + " down", "frames 5", "key " + key + " up");
		}

		[Fact]
		public void TheJetpackFliesOnItsFuelAndDropsWhenEmpty()
		{
			List<string> s;
			using (SteeredRun run = SteeredRun.Meeting("text: Jetpack!", "Android", Seeds.Jetpack, out s))
			{
				s = Hover(run, 1200);
				Assert.Contains("sound: JetpackLoop", s[10]);
				Assert.Contains("sound: JetpackNoFuel", s.Last());
				Assert.True(s.Count > 30);
				Assert.DoesNotContain("sound: JetpackLoop", s.Last());
				List<string> high = s.Where(x => Rider(x, "height") > 30f).ToList();
				Assert.True(Rider(high.Last(), "skullies") > Rider(high[0], "skullies"));
			}
		}

		// in a mob run on a snowmobile (seed 15) ridden down the very middle of the road it passes the
		// platform that stands some 300 m down, its loop playing, and jumps; met on the track, a swipe (the
		// Space key, on a platform whose code reads it from the keyboard) leaves it behind
		[Fact]
		public void TheSnowmobileRidesJumpsAndIsLeftBehind()
		{
			using (SteeredRun run = MobRun("SNOWMOBILE", 15))
			{
				List<string> s = run.Ride(1500, x => x.Contains("rider: ") && Rider(x, "travelled") > 400f);
				Assert.Contains(s, x => x.Contains("Platform=") && x.Contains("side 0.0,"));
				Assert.True(Rider(s.Last(), "travelled") > 400f);
				Assert.Contains("rider: SNOWMOBILE_SLIDING", s.Last());
				Assert.Contains("sound: SnowmobileLoop", s.Last());
				Tap(run, "X");
				Assert.Contains("rider: SNOWMOBILE_JUMPING", run.Screen(10));
			}
			List<string> met;
			using (SteeredRun run = SteeredRun.Meeting("text: Snowmobile!", "WindowsPlayer", Seeds.Snowmobile, out met))
			{
				Assert.Contains("sound: SnowmobileLoop", run.Ride(300, x => x.Contains("rider: SNOWMOBILE_SLIDING")).Last());
				Tap(run, "Space");
				string left = run.Screen(10);
				Assert.Contains("sound: SnowmobileImpact", left);
				Assert.Contains("sound: Action_SlidingLoop", left);
			}
		}

		// Ridden a few metres off the middle, a snowmobile meets a trap within 20 s on some seeds and sides
		// (tried in turn; seed 32 at 3 m left did when written; its fuel lasts 100 s): its one point of
		// resistance takes the blow (the hit and the wreck each sound), it crashes to pieces and the rider
		// slides on with its lives and shields.
		[Fact]
		public void TheSnowmobileCrashesToPiecesWhenItsResistanceRunsOut()
		{
			foreach (int seed in Seeds.Snowmobile.Take(2))
			foreach (float offset in new[] { -3f, -5f, 3f, 5f })
			{
				List<string> s;
				using (SteeredRun run = SteeredRun.Meeting("text: Snowmobile!", "WindowsPlayer", new[] { seed }, out s))
				{
					s = run.Ride(300, x => x.Contains("rider: SNOWMOBILE_SLIDING"));
					string lives = Regex.Match(s.Last(), "lives [0-9]+, shields [0-9]+").Value;
					s = run.Ride(1200, x => !x.Contains("rider: SNOWMOBILE"), true, offset);
					if (s.Last().Contains("rider: SNOWMOBILE")) continue;
					Assert.Contains("rider: SLIDING", s.Last());
					Assert.Equal(2, Regex.Matches(s.Last(), "sound: SnowmobileImpact").Count);
					Assert.Contains(lives, s.Last());
					return;
				}
			}
			Assert.Fail("no seed's snowmobile met a trap");
		}

		[Fact]
		public void TheSnowballRollsJumpsAndBreaksOut()
		{
			List<string> s;
			using (SteeredRun run = SteeredRun.Meeting("text: Monster!", "Android", Seeds.Snowball, out s))
			{
				s = run.Ride(300, x => x.Contains("rider: SNOWBALL_SLIDING"));
				Assert.Contains("sound: SnowballRoll", s.Last());
				Tap(run, "X");
				Assert.DoesNotContain("sound: SnowballRoll", run.Screen(30));
				Assert.Contains("sound: SnowballRoll", run.Ride(300, x => x.Contains("sound: SnowballRoll")).Last());
				// left to roll where it will, it wears out its fuel or meets what breaks it
				run.Send("axis Horizontal 0");
				s = run.Ride(1200, x => !x.Contains("sound: SnowballRoll"), false);
				Assert.DoesNotContain("sound: SnowballRoll", s.Last());
				Assert.Contains("sound: Action_SlidingLoop", s.Last());
			}
		}

		// the power-up comes on the chunk made some 8 s into the run, the rider reaches it some 8 s later
		// and it equips its vehicle; half a second after the pickup the board's sliding is still
		[Fact]
		public void TheBirdCarriesTheRiderAndLetsGo()
		{
			List<string> s;
			using (SteeredRun run = SteeredRun.Meeting("text: Bird ride!", "Android", Seeds.Bird, out s))
			{
				Assert.True(s.Count > 60);
				Assert.Contains("sound: BirdPickup", s.Last());
				Assert.DoesNotContain("sound: Action_SlidingLoop", run.Screen(30));
				s = run.Ride(900, x => x.Contains("sound: Action_SlidingLoop"));
				Assert.Contains("rider: USING_BIRD", s[0]);
				Assert.Contains("sound: Action_SlidingLoop", s.Last());
			}
		}

		// the first weather comes 30 to 60 s into the run and blows for 10 to 30 s; a blizzard's start
		// completes the mission to meet one
		[Fact]
		public void ABlizzardStartsBlowsAndEndsAndReachesTheMissions()
		{
			foreach (int seed in Seeds.Blizzard)
			{
				using (var run = new SteeredRun("Android", MeetBlizzardSave(), seed))
				{
					List<string> s = run.Ride(4200, x => x.Contains("sound: WeatherWarning"));
					Assert.DoesNotContain("sound: BlizzardLoop", s[0]);
					if (!s.Last().Contains("sound: BlizzardLoop")) continue;
					Assert.Contains("text: Ride into 1 blizzards", s.Last() + run.Screen(10));
					Assert.Contains("sound: MissionComplete", s.Last());
					s = run.Ride(2000, x => !x.Contains("sound: BlizzardLoop"));
					Assert.DoesNotContain("sound: BlizzardLoop", s.Last());
					return;
				}
			}
			Assert.Fail("no seed's first weather is a blizzard");
		}

		// seed 27's first weather is a meteor shower: meteors are sent at the track
		// ahead and explode on it (with no pool of meteors in the scene none fell), and it ends
		[Fact]
		public void AMeteorShowerStartsMeteorsFallAndItEnds()
		{
			using (var run = new SteeredRun("Android", HostProcess.NewDataFolder(), 27))
			{
				List<string> s = run.Ride(4200, x => x.Contains("sound: WeatherWarning"));
				Assert.Contains("sound: WeatherWarning", s.Last());
				Assert.DoesNotContain("Loop", Regex.Replace(s.Last(), "sound: Action_SlidingLoop", ""));
				s = run.Ride(600, x => x.Contains("sound: MeteorExplosion"));
				Assert.Contains("sound: MeteorSpawn", s.Last());
				Assert.Matches("sound: MeteorExplosion[123]", s.Last());
				s = run.Ride(2000, x => !x.Contains("sound: Meteor"));
				Assert.DoesNotContain("sound: Meteor", s.Last());
				Assert.DoesNotContain("sound: Meteor", run.Screen(300));
			}
		}

		// seed 5's first weather is a lightning storm: a bolt lands on the rider steered down the middle
		// (its second play: no free shield) and kills it, with no trap near and none of the sounds of
		// the other deaths (cut, blunt, impaled, blown up, fallen)
		[Fact]
		public void ALightningBoltThatLandsOnTheRiderElectrocutesIt()
		{
			using (var run = new SteeredRun("Android", TrackRiderTests.SecondPlayFolder(), 5))
			{
				List<string> s = run.Ride(4200, x => x.Contains("sound: WeatherWarning"));
				Assert.Contains("sound: WeatherWarning", s.Last());
				s = run.Ride(2400, x => x.Contains("rider: DEAD"));
				Assert.Contains("rider: DEAD", s.Last());
				Assert.Contains("sound: LightningLoop", s.Last());
				Assert.DoesNotContain("Trap=", s.Last());
				Assert.DoesNotMatch("sound: (Dismember|Impact_Blunt|Impale|Explode|FallIntoAbyss) ", s.Last());
			}
		}

		// the seeds to try, the first of each one that met that vehicle or weather first
		static class Seeds
		{
			public static readonly int[] Jetpack = { 11, 15, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
			public static readonly int[] Snowmobile = { 32, 16, 40, 7, 25, 26, 35, 3 };
			public static readonly int[] Snowball = { 1, 9, 2, 0, 3, 4, 5, 6, 7, 8, 10, 11 };
			public static readonly int[] Bird = { 2, 0, 5, 16, 1, 3, 4, 6, 7, 8, 9, 10 };
			public static readonly int[] Blizzard = { 7, 9, 0, 1, 2, 3, 4, 5, 6, 8, 10, 11 };
		}
	}
}
