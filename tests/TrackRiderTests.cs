// The track and the rider. The track of the hills and of the caves is built ahead of
// the rider and recycled behind it, with items and decorations near the rider; the rider slides,
// steers, jumps, grinds a rail, double jumps, slaloms, brakes, sprints and stomps; the reaper
// closes in on a braking rider and kills it, a life brings it back, and without one the run ends;
// obstacles knock it back and traps kill it; skullies and point bonuses add to its counters; NPC
// riders ride ahead of it and are smashed. The life, shield and buck pickups, which
// lie past 3000-8000 m (the early start's warp takes the rider there), pulled in by the magnet; a
// spear thrown by an NPC eskimo kills the rider; a rider held against a wall rides on along it; a
// portal on the hills takes the rider through the treasure cave and back. A gap in the road,
// which a rider who doesn't jump falls into: a safety spring throws it back, without one it dies of the fall.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TrackRiderTests
	{
		// from the menu into a run of the location, past the intro, then more commands
		static string[] Ride(string play, params string[] more)
		{
			string[] start = { play, "frames 400", "tap SkipIntro" };
			string[] all = new string[start.Length + more.Length];
			start.CopyTo(all, 0);
			more.CopyTo(all, start.Length);
			return HostProcess.FromMenu(all);
		}

		// "track: N chunks (M made), distance D, near TYPE=N ...; npcs TYPE:STATE:AHEAD ...; walls W" of a screen
		static (int chunks, int made, float distance, string near, string npcs) Track(string screen)
		{
			Match m = Regex.Match(screen, @"(?m)^track: (\d+) chunks \((\d+) made\), distance ([0-9.-]+), near (.*?); npcs (.*?);");
			Assert.True(m.Success, screen);
			return (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture),
				m.Groups[4].Value, m.Groups[5].Value);
		}

		// the rider's state and one of its numbers (speed, side, travelled, lives, ...) on a screen
		static string State(string screen)
		{
			Match m = Regex.Match(screen, @"(?m)^rider: (\w+),");
			Assert.True(m.Success, screen);
			return m.Groups[1].Value;
		}

		static float Rider(string screen, string name)
		{
			Match m = Regex.Match(screen, @"(?m)^rider: .*?\b" + name + @" ([0-9.-]+)");
			Assert.True(m.Success, screen);
			return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
		}

		// Commands in blocks, each followed by its screens, n of them step frames apart (step 0: one at once);
		// Run gives back each block's screens, so that a check looks over a stretch of the run, not one frame.
		sealed class Script
		{
			readonly List<string> commands = new List<string>();
			readonly List<int> counts = new List<int>();

			public Script(params string[] start) { commands.AddRange(start); }

			public Script Then(int n, int step, params string[] more)
			{
				commands.AddRange(more);
				for (int i = 0; i < n; i++)
				{
					if (step > 0) commands.Add("frames " + step);
					commands.Add("screen");
				}
				counts.Add(n);
				return this;
			}

			public string[][] Run(string data, int seed)
			{
				commands.Add("quit");
				string[] s = HostProcess.Screens(SeededHost.Run(data, seed, commands.ToArray()));
				var blocks = new string[counts.Count][];
				for (int b = 0, at = 1; b < counts.Count; at += counts[b], b++)
				{
					Assert.True(s.Length >= at + counts[b], string.Join("", s));
					blocks[b] = s.Skip(at).Take(counts[b]).ToArray();
				}
				return blocks;
			}
		}

		// a data folder whose next run is the second one, so that the first run's free shield is gone, and
		// whose player has seen the reaper's warning, so that no popup stops the run
		internal static string SecondPlayFolder()
		{
			string data = HostProcess.NewDataFolder();
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			PlayerPrefs.SetInt("PlaysCount", 1);
			PlayerPrefs.SetInt("GrimmyShowAtLeastOnce", 1);
			PlayerPrefs.Save();
			return data;
		}

		// a second-play folder whose save holds what change adds to it
		static string SecondPlayFolder(Action<GameData> change)
		{
			string data = SecondPlayFolder();
			GameData gd = new FF_GameData();
			gd.DecodeFromBase64(PlayerPrefsWrapper.GetString("GameData", string.Empty));
			change(gd);
			PlayerPrefsWrapper.SetString("GameData", gd.EncodeToBase64());
			PlayerPrefs.Save();
			return data;
		}

		// a second-play folder whose player owns an early start, and the magnet's upgrades
		static string EarlyStartFolder(int magnetLevel)
		{
			return SecondPlayFolder(gd =>
			{
				gd.PurchaseItem((int)ConsumableType.LifeBonus, 0, 1);
				if (magnetLevel > 0) gd.AddItemsWithoutCounting(106, magnetLevel, 1);
			});
		}

		// a second-play folder whose player owns a safety spring and has the mission to be saved by one
		static string SpringFolder()
		{
			return SecondPlayFolder(gd =>
			{
				gd.PurchaseItem(Shop.SAFETY_SPRING_ID, 0, 1);
				gd.SetActiveMissionsCount(3);
				gd.SetActiveMissionProgress(0, 128, 0, 0, 0, 0f);
				gd.SetActiveMissionProgress(1, 133, 0, 0, 0, 0f);
				gd.SetActiveMissionProgress(2, 135, 0, 0, 0, 0f);
			});
		}

		// a data folder whose player has bought the stomp
		static string StompFolder()
		{
			string data = HostProcess.NewDataFolder();
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.Load();
			gd.AddItemsWithoutCounting(109, 0, 1);
			gd.Save();
			// saved under the signed-in player's key here; the run, signed in to nothing, reads the plain one
			PlayerPrefs.SetString("GameData", PlayerPrefs.GetString("GameData_" + Social.localUser.id));
			PlayerPrefs.SetInt("GrimmyShowAtLeastOnce", 1);
			PlayerPrefs.Save();
			return data;
		}

		[Fact]
		public void TheTrackIsBuiltAheadAndRecycledInTheHillsAndTheCaves()
		{
			foreach (string play in new[] { "tap PlayHills", "tap PlayCaves" })
			{
				// in the caves a double jump at the start, a screen every 5 frames of it
				string[] jump = play == "tap PlayCaves" ? MissionsTests.Commands("key X down", "frames 3", "key X up", "frames 15", "key X down", "frames 3",
					"key X up", MissionsTests.Times(16, new[] { "frames 5", "screen" })) : new string[0];
				string[] s = HostProcess.Screens(HostProcess.Run(HostProcess.NewDataFolder(),
					Ride(play, MissionsTests.Commands("frames 60", "screen", jump, "frames 1500", "screen", "quit"))));
				var first = Track(s[1]);
				var last = Track(s[s.Length - 1]);
				Assert.True(first.chunks >= 3, play + ": " + first.chunks + " chunks");
				Assert.Contains("Decoration=", first.near);
				Assert.Matches("(Coin|Obstacle|Trap)=", first.near);
				// some 800 m of chunks of under 100 m each have been passed, while only a few stay built
				Assert.True(last.distance > first.distance + 800f, play + ": distance " + first.distance + " -> " + last.distance);
				Assert.InRange(last.chunks, 3, 8);
				// more chunks were ridden than the pool ever made: those left behind were reused
				Assert.True(last.made < 10, play + ": " + last.made + " chunk objects made");
				// still riding (on the road or in the air off a bump)
				Assert.DoesNotContain("DEAD", State(s[s.Length - 1]));
				// the caves' first roof stands 8 m above the road (2 m above its 6 m walls): the rider's centre
				// goes no higher than 1 m below it
				if (jump.Length > 0)
				{
					Assert.InRange(s.Skip(2).Take(16).Max(x => Rider(x, "height")), 6.5f, 7f);
				}
			}
		}

		[Fact]
		public void TheRiderSteersJumpsGrindsDoubleJumpsSlalomsBrakesSprintsAndStomps()
		{
			// seed 12: the track has a rail beside the road where the jump after the steering comes down
			string[][] b = new Script(Ride("tap PlayHills"))
				.Then(1, 0, "frames 120")
				.Then(1, 0, "frames 30", "axis Horizontal -1", "frames 16", "axis Horizontal 1", "frames 16", "axis Horizontal 0")
				.Then(1, 0, "frames 88", "key X down", "frames 3")
				.Then(30, 5, "key X up")
				.Then(1, 0, "key X down", "frames 3", "key X up", "frames 15", "key X down", "frames 3")
				.Then(20, 5, "key X up")
				.Then(1, 0, "key X down", "frames 3", "key X up", "frames 5", "key Z down", "frames 3")
				.Then(18, 5, "key Z up")
				.Then(1, 0, "axis Horizontal 1", "key Z down", "frames 10")
				.Then(4, 5, "axis Horizontal 0")
				.Then(24, 5, "key Z up", "key X down")
				.Run(StompFolder(), 12);

			Assert.Equal("SLIDING", State(b[0][0]));
			// steered to the left of the road
			Assert.True(Rider(b[1][0], "side") < -3f, "steered to " + Rider(b[1][0], "side"));
			Assert.Equal("JUMPING", State(b[2][0]));
			// the jump lands on the rail beside the road and the rider grinds it to its end, then rides on
			int grind = Array.FindIndex(b[3], x => State(x) == "GRINDING");
			Assert.True(grind >= 0, string.Join(" ", b[3].Select(State)));
			string after = b[3].Skip(grind).First(x => State(x) == "SLIDING");
			Assert.True(Rider(after, "travelled") > Rider(b[3][grind], "travelled"));
			Assert.Equal("DOUBLE_JUMPING", State(b[4][0]));
			Assert.Contains(b[5], x => State(x) == "SLIDING");
			// the bought stomp: braking in the air stomps down, and the rider lands and rides on
			Assert.Equal("STOMPING", State(b[6][0]));
			string riding = b[7].Last(x => State(x) == "SLIDING");
			// braking while steering carves a slalom; braking straight slows down
			Assert.Equal("SLALOMING", State(b[8][0]));
			Assert.Contains(b[9], x => State(x) == "BRAKING" && Rider(x, "speed") < Rider(riding, "speed"));
			// holding the jump on the road sprints, faster than it rode
			Assert.Contains(b[10], x => State(x) == "SPRINTING" && Rider(x, "speed") > Rider(riding, "speed"));
		}

		[Fact]
		public void TheReaperCatchesABrakingRiderALifeBringsItBackAndThenTheRunEnds()
		{
			string[] s = HostProcess.Screens(HostProcess.Run(HostProcess.NewDataFolder(), Ride("tap PlayHills",
				"frames 60", "screen", "key Z down", "frames 500", "screen", "tap OK",
				"frames 200", "screen", "frames 400", "screen", "frames 100", "screen", "frames 600", "screen", "frames 400", "screen", "quit")));

			float start = Rider(s[1], "reaper");
			// the first close call pauses the run with its popup
			Assert.Contains("popup: GrimmyRush", s[2]);
			// behind it the HUD's pause button takes no tap, and the highscore note its transition hides is not seen
			Assert.DoesNotMatch("control: Pause|text: New highscore!", s[2]);
			Assert.True(Rider(s[2], "reaper") < 6f && start > 80f, "reaper " + start + " -> " + Rider(s[2], "reaper"));
			// back in the run, the reminder beside the sprint button tells to hold it
			Assert.Contains("text: Hold", s[3]);
			// caught: the life is spent and the rider rides again with the reaper far behind
			Assert.Equal(0f, Rider(s[5], "lives"));
			Assert.True(Rider(s[5], "reaper") > 50f, "reaper after the respawn " + Rider(s[5], "reaper"));
			Assert.NotEqual("DEAD", State(s[5]));
			// caught again without a life: the run ends
			Assert.Equal("DEAD", State(s[7]));
			Assert.Matches(@"gui: (Resurrect|Result)", s[7]);
		}

		[Fact]
		public void AnObstacleKnocksTheRiderBackATrapKillsItAndALifeBringsItBack()
		{
			// seed 2 on the hills: a rider left alone on the middle of the road runs into low obstacles, then
			// onto a trap, and past 1000 m into a gap in the road, twice
			string data = SpringFolder();
			string[][] b = new Script(Ride("tap PlayHills")).Then(130, 10).Then(300, 10).Run(data, 2);
			string[] s = b[0];
			string states = string.Join(" ", s.Select(State));
			Assert.Equal("SLIDING", State(s[0]));
			Assert.Equal(0f, Rider(s[0], "shields"));

			// knocked by an obstacle: it has lost its speed, and the hit brings the reaper closer
			int hit = Enumerable.Range(1, s.Length - 2).FirstOrDefault(i => State(s[i]) == "HIT_WALL" && State(s[i - 1]) != "HIT_WALL");
			Assert.True(hit > 0, states);
			Assert.True(Rider(s[hit + 1], "speed") < Rider(s[hit - 1], "speed") - 5f, "speed " + Rider(s[hit - 1], "speed") + " -> " + Rider(s[hit + 1], "speed"));
			Assert.True(Rider(s[hit], "reaper") < Rider(s[hit - 1], "reaper") - 10f);

			// without a shield, a trap kills it (the reaper is far), and its life brings it back
			int dead = Array.FindIndex(s, x => State(x).StartsWith("DEAD"));
			Assert.True(dead > 0, states);
			Assert.Equal(1f, Rider(s[dead], "lives"));
			Assert.True(Rider(s[dead], "reaper") > 10f);
			Assert.Contains("Trap=", Track(s[dead]).near);
			Assert.Contains(s.Skip(dead), x => x.Contains("gui: LifeLost"));
			string back = s.Skip(dead).First(x => State(x) == "SLIDING" && x.Contains("gui: Hud"));
			Assert.Equal(0f, Rider(back, "lives"));
			Assert.True(Rider(back, "travelled") > Rider(s[dead], "travelled"));

			// fallen into the gap, its safety spring throws it back onto the road: spent, with "Spring save!"
			// and the mission to be saved by springs advanced; at the next gap, with none left, it dies of the fall
			string[] g = b[1];
			states = string.Join(" ", g.Select(State));
			int saved = Array.FindIndex(g, x => State(x) == "SAFETY_SPRING");
			Assert.True(saved > 0 && State(g[saved - 1]) == "ON_AIR" && Rider(g[saved], "travelled") > 1000f, states);
			Assert.Contains("text: Spring save!", g[saved]);
			int fell = Array.FindIndex(g, saved, x => State(x) == "DEAD_BY_FALL");
			Assert.True(fell > 0 && g.Skip(saved).Take(fell - saved).Any(x => State(x) == "SLIDING"), states);
			Assert.Contains(g.Skip(fell), x => Regex.IsMatch(x, "gui: (Resurrect|Result)"));
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.DecodeFromBase64(PlayerPrefsWrapper.GetString("GameData", string.Empty));
			Assert.Equal(0, gd.GetItemCount(Shop.SAFETY_SPRING_ID));
			Assert.Equal(1, gd.GetActiveMissionProgress().Single(p => p.id == 128).progress);
		}

		[Fact]
		public void NpcRidersRideAheadAndASprintingRiderSmashesThem()
		{
			// seed 2: eskimos ride down the road where the sprinting rider comes
			string[] s = new Script(Ride("tap PlayHills")).Then(60, 10, "frames 540", "key X down").Run(HostProcess.NewDataFolder(), 2)[0];
			Assert.Contains(s, x => Regex.IsMatch(Track(x).npcs, @"\w+:(SLIDING|JUMPING):\+\d+"));
			// one is smashed: it lies dead and its points are in the score
			Assert.Contains(Enumerable.Range(1, s.Length - 1), i => Regex.IsMatch(Track(s[i]).npcs, @"\w+:DEAD:")
				&& Rider(s[i], "score") > Rider(s[i - 1], "score") + 100f);
		}

		[Fact]
		public void SkulliesAndPointsAddToTheRunsCounters()
		{
			// seed 5: the unsteered rider takes skullies and a point bonus in its first 1400 frames
			string[] s = HostProcess.Screens(SeededHost.Run(HostProcess.NewDataFolder(), 5, Ride("tap PlayHills",
				"frames 60", "screen", "frames 1400", "screen", "quit")));
			// the HUD's plain numbers: the score first, then the distance, and the skullies fourth
			MatchCollection hud = Regex.Matches(s[2], @"(?m)^text: ([0-9]+)\r?$");
			Assert.Equal(0f, Rider(s[1], "skullies"));
			Assert.True(Rider(s[2], "skullies") > 0f);
			Assert.Equal(Rider(s[2], "skullies").ToString(CultureInfo.InvariantCulture), hud[3].Groups[1].Value);
			// a point bonus was picked up: its value shows and is in the score beside the distance's share
			Match bonus = Regex.Match(s[2], @"(?m)^text: \+([0-9]+)\r?$");
			Assert.True(bonus.Success, s[2]);
			Assert.True(Rider(s[2], "score") >= int.Parse(bonus.Groups[1].Value) + Rider(s[2], "travelled") / 5f);
			Assert.Equal(Rider(s[2], "score").ToString(CultureInfo.InvariantCulture), hud[0].Groups[1].Value);
		}

		[Fact]
		public void ALifeAShieldAndABuckFarDownTheTrackArePulledInByTheMagnet()
		{
			// past the early start's warp an unsteered rider passes a shield and a life (seed 4), or a buck
			// past 5900 m (seed 507); the magnet's last upgrade (8 m) reaches them from the side of the road
			var runs = new Dictionary<int, string[]>();
			foreach (var (seed, counter, item) in new[] { (4, "shields", "Shield="), (507, "bucks", "Buck="), (4, "lives", "Life=") })
			{
				if (!runs.ContainsKey(seed))
					runs[seed] = new Script(Ride("tap PlayHills", "frames 60", "tap EarlyStart")).Then(320, 30).Run(EarlyStartFolder(4), seed)[0];
				string[] s = runs[seed];
				Assert.Equal(1f, Rider(s[0], "lives"));
				// each adds one to its counter, from beyond the 2.25 m that the plain magnet reaches of a
				// pickup in the middle of the road, where every pickup lies
				int i = Enumerable.Range(1, s.Length - 1).FirstOrDefault(n => Rider(s[n], counter) > Rider(s[n - 1], counter));
				Assert.True(i > 0, counter + ": " + string.Join(" ", s.Select(x => Rider(x, counter))));
				Assert.Equal(Rider(s[i - 1], counter) + 1f, Rider(s[i], counter));
				Assert.Contains(item, Track(s[i - 1]).near);
				Assert.True(Rider(s[i - 1], "travelled") > 3500f);
				Assert.True(Math.Min(Math.Abs(Rider(s[i - 1], "side")), Math.Abs(Rider(s[i], "side"))) > 3f, counter + " at side " + Rider(s[i], "side"));
			}
		}

		[Fact]
		public void AnEskimosSpearKillsTheSprintingRider()
		{
			// seed 24: the sprinting rider closes in on a double eskimo, whose passenger throws his spear
			string[] s = new Script(Ride("tap PlayHills", "frames 60", "key X down")).Then(40, 30).Run(SecondPlayFolder(), 24)[0];
			int dead = Array.FindIndex(s, x => State(x).StartsWith("DEAD"));
			Assert.True(dead > 0, string.Join(" ", s.Select(State)));
			Assert.Contains("sound: Eskimo_SpearToss", s[dead - 1]);
			Assert.Matches(@"EskimoDouble:\w+:\+[0-3]?[0-9]\b", Track(s[dead - 1]).npcs);
			// impaled, with no trap near: the spear
			Assert.Contains("sound: Impale", s[dead]);
			Assert.DoesNotContain("Trap=", Track(s[dead]).near);
			Assert.Equal(1f, Rider(s[dead], "lives"));
		}

		[Fact]
		public void ARiderHeldAgainstAWallRidesOnAlongIt()
		{
			// seed 3: past the early start's warp the unsteered rider drifts against the right wall and stays there
			// for a while (once such a rider fell through the road there, died of a fall and came back)
			string[] s = new Script(Ride("tap PlayHills", "frames 60", "tap EarlyStart")).Then(1, 0, "frames 780").Then(40, 10).Run(EarlyStartFolder(0), 3)[1];
			Assert.Contains(s, x => State(x) == "SLIDING" && Rider(x, "side") > 7.9f);
			Assert.All(s, x => Assert.Matches("SLIDING|HIT_WALL", State(x)));
			Assert.True(Rider(s.Last(), "travelled") > Rider(s[0], "travelled") + 250f);
		}

		// seed 1's hills bring a portal past 1000 m: through it the rider rides the treasure cave,
		// takes its treasure (10 skullies) and leaves by its exit, back on the hills where it went in
		[Fact]
		public void APortalTakesTheRiderThroughTheTreasureCaveAndBack()
		{
			using (var run = new SteeredRun("Android", HostProcess.NewDataFolder(), 1))
			{
				List<string> s = run.Ride(2400, x => x.Contains("in the portal"));
				Assert.Contains("walls Cave, in the portal", s.Last());
				float entered = Track(s[s.Count - 2]).distance, skullies = Rider(s.Last(), "skullies");
				s = run.Ride(600, x => !x.Contains("in the portal"));
				Assert.Contains("walls Hill", s.Last());
				Assert.True(Rider(s.Last(), "skullies") >= skullies + 10f);
				// from the cave's start on the HUD shows its counter (its last text): the coins taken since going in
				Assert.All(s.Take(s.Count - 1), x => Assert.Matches(@"text: " + (Rider(x, "skullies") - skullies) + @"\r?\ntrack:", x));
				Assert.InRange(Track(s.Last()).distance, entered - 10f, entered + 40f);
			}
		}
	}
}
