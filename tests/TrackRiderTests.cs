// Issues 5 and 6: the track and the rider. The track of the hills and of the caves is built ahead of
// the rider and recycled behind it, with items and decorations near the rider; the rider slides,
// steers, jumps, grinds a rail, double jumps, slaloms, brakes, sprints and stomps; the reaper
// closes in on a braking rider and kills it, a life brings it back, and without one the run ends;
// obstacles knock it back and traps kill it; skullies and point bonuses add to its counters; NPC
// riders ride ahead of it and are smashed.
using System.Globalization;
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

		// "track: N chunks (M made), distance D, near TYPE=N ...; npcs TYPE:STATE:AHEAD ..." of a screen
		static (int chunks, int made, float distance, string near, string npcs) Track(string screen)
		{
			Match m = Regex.Match(screen, @"(?m)^track: (\d+) chunks \((\d+) made\), distance ([0-9.-]+), near (.*?); npcs (.*?)\r?$");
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

		// a data folder whose next run is the second one, so that the first run's free shield is gone
		static string SecondPlayFolder()
		{
			string data = HostProcess.NewDataFolder();
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			PlayerPrefs.SetInt("PlaysCount", 1);
			PlayerPrefs.Save();
			return data;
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
			PlayerPrefs.Save();
			return data;
		}

		[Fact]
		public void TheTrackIsBuiltAheadAndRecycledInTheHillsAndTheCaves()
		{
			foreach (string play in new[] { "tap PlayHills", "tap PlayCaves" })
			{
				string[] s = HostProcess.Screens(HostProcess.Run(HostProcess.NewDataFolder(),
					Ride(play, "frames 60", "screen", "frames 1500", "screen", "quit")));
				var first = Track(s[1]);
				var last = Track(s[2]);
				Assert.True(first.chunks >= 3, play + ": " + first.chunks + " chunks");
				Assert.Contains("Decoration=", first.near);
				Assert.Matches("(Coin|Obstacle|Trap)=", first.near);
				// some 800 m of chunks of under 100 m each have been passed, while only a few stay built
				Assert.True(last.distance > first.distance + 800f, play + ": distance " + first.distance + " -> " + last.distance);
				Assert.InRange(last.chunks, 3, 8);
				// more chunks were ridden than the pool ever made: those left behind were reused
				Assert.True(last.made < 10, play + ": " + last.made + " chunk objects made");
				Assert.Equal("SLIDING", State(s[2]));
			}
		}

		[Fact]
		public void TheRiderSteersJumpsGrindsDoubleJumpsSlalomsBrakesSprintsAndStomps()
		{
			string[] s = HostProcess.Screens(HostProcess.Run(StompFolder(), Ride("tap PlayHills",
				"frames 120", "screen",
				"frames 30", "axis Horizontal -1", "frames 16", "axis Horizontal 1", "frames 16", "axis Horizontal 0", "screen",
				"frames 83", "key X down", "frames 3", "screen", "key X up", "frames 60", "screen", "frames 40", "screen",
				"key X down", "frames 3", "key X up", "frames 15", "key X down", "frames 3", "screen", "key X up", "frames 100", "screen",
				"axis Horizontal 1", "key Z down", "frames 10", "screen", "axis Horizontal 0", "frames 20", "screen", "key Z up",
				"key X down", "frames 120", "screen", "key X up", "frames 60",
				"key X down", "frames 3", "key X up", "frames 5", "key Z down", "frames 3", "screen", "key Z up", "frames 90", "screen", "quit")));

			Assert.Equal("SLIDING", State(s[1]));
			// steered to the left of the road
			Assert.True(Rider(s[2], "side") < -3f, "steered to " + Rider(s[2], "side"));
			Assert.Equal("JUMPING", State(s[3]));
			// the jump lands on the rail beside the road and the rider grinds it to its end
			Assert.Equal("GRINDING", State(s[4]));
			Assert.Equal("SLIDING", State(s[5]));
			Assert.True(Rider(s[5], "travelled") > Rider(s[4], "travelled"));
			Assert.Equal("DOUBLE_JUMPING", State(s[6]));
			Assert.Equal("SLIDING", State(s[7]));
			// braking while steering carves a slalom; braking straight slows down
			Assert.Equal("SLALOMING", State(s[8]));
			Assert.Equal("BRAKING", State(s[9]));
			Assert.True(Rider(s[9], "speed") < Rider(s[7], "speed"));
			Assert.Equal("SPRINTING", State(s[10]));
			Assert.True(Rider(s[10], "speed") > Rider(s[7], "speed"), "sprint speed " + Rider(s[10], "speed"));
			// the bought stomp: braking in the air stomps down
			Assert.Equal("STOMPING", State(s[11]));
			Assert.Equal("SLIDING", State(s[12]));
		}

		[Fact]
		public void TheReaperCatchesABrakingRiderALifeBringsItBackAndThenTheRunEnds()
		{
			string[] s = HostProcess.Screens(HostProcess.Run(HostProcess.NewDataFolder(), Ride("tap PlayHills",
				"frames 60", "screen", "key Z down", "frames 500", "screen", "tap OK",
				"frames 600", "screen", "frames 100", "screen", "frames 600", "screen", "frames 400", "screen", "quit")));

			float start = Rider(s[1], "reaper");
			// the first close call pauses the run with its popup
			Assert.Contains("popup: GrimmyRush", s[2]);
			Assert.True(Rider(s[2], "reaper") < 6f && start > 80f, "reaper " + start + " -> " + Rider(s[2], "reaper"));
			// caught: the life is spent and the rider rides again with the reaper far behind
			Assert.Equal(0f, Rider(s[4], "lives"));
			Assert.True(Rider(s[4], "reaper") > 50f, "reaper after the respawn " + Rider(s[4], "reaper"));
			Assert.NotEqual("DEAD", State(s[4]));
			// caught again without a life: the run ends
			Assert.Equal("DEAD", State(s[6]));
			Assert.Matches(@"gui: (Resurrect|Result)", s[6]);
		}

		[Fact]
		public void AnObstacleKnocksTheRiderBackATrapKillsItAndALifeBringsItBack()
		{
			// in the caves, a touch of the stick sends the rider into a stalagmite
			string[] s = HostProcess.Screens(HostProcess.Run(SecondPlayFolder(), Ride("tap PlayCaves",
				"frames 440", "axis Horizontal 1", "frames 7", "axis Horizontal 0", "frames 160", "screen", "frames 20", "screen", "frames 10", "screen", "quit")));
			Assert.Equal("SLIDING", State(s[1]));
			Assert.Equal("HIT_WALL", State(s[2]));
			// thrown back: it makes no headway while the bounce lasts, and it has lost its speed
			Assert.Equal("HIT_WALL", State(s[3]));
			Assert.Equal(Rider(s[2], "travelled"), Rider(s[3], "travelled"), 0);
			Assert.True(Rider(s[3], "speed") < Rider(s[1], "speed") - 5f, "speed " + Rider(s[1], "speed") + " -> " + Rider(s[3], "speed"));
			// the wall hit brings the reaper closer
			Assert.True(Rider(s[2], "reaper") < Rider(s[1], "reaper") - 10f);

			// a lighter touch sends it onto a penguin: without a shield it dies, and its life brings it back
			s = HostProcess.Screens(HostProcess.Run(SecondPlayFolder(), Ride("tap PlayCaves",
				"frames 440", "axis Horizontal 1", "frames 2", "axis Horizontal 0", "frames 30", "screen", "frames 100", "screen", "frames 300", "screen", "quit")));
			Assert.Equal("SLIDING", State(s[1]));
			Assert.Equal(0f, Rider(s[1], "shields"));
			Assert.Equal("DEAD", State(s[2]));
			Assert.Contains("gui: LifeLost", s[2]);
			Assert.Equal("SLIDING", State(s[3]));
			Assert.Contains("gui: Hud", s[3]);
			Assert.Equal(0f, Rider(s[3], "lives"));
			Assert.True(Rider(s[3], "travelled") > Rider(s[2], "travelled"));
		}

		[Fact]
		public void NpcRidersRideAheadAndASprintingRiderSmashesThem()
		{
			string[] s = HostProcess.Screens(HostProcess.Run(HostProcess.NewDataFolder(), Ride("tap PlayHills",
				"frames 540", "key X down", "frames 60", "screen", "frames 210", "screen", "quit")));
			var before = Track(s[1]);
			Assert.Matches(@"\w+:(SLIDING|JUMPING):\+\d+", before.npcs);
			var after = Track(s[2]);
			Assert.Matches(@"\w+:DEAD:", after.npcs);
			Assert.True(Rider(s[2], "score") > Rider(s[1], "score") + 100f, "score " + Rider(s[1], "score") + " -> " + Rider(s[2], "score"));
		}

		[Fact]
		public void SkulliesAndPointsAddToTheRunsCounters()
		{
			string[] s = HostProcess.Screens(HostProcess.Run(HostProcess.NewDataFolder(), Ride("tap PlayHills",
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
	}
}
