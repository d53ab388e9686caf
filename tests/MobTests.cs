// Mob events. See the current mob (or when the next comes), take the challenge and
// qualify or fail, and collect a finished mob's prize once; each from the start with typed
// commands, the server's data file and state in a folder of the test's own (BACKEND_DATA).
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MobTests
	{
		// the first start, signed in from the social login offer, on to the mob screen
		static readonly string[] ToMob = { "frames 300", "tap Login", "frames 300", "tap Mob", "frames 60" };

		// from the mob screen: the run with the mob's description, played until it is decided
		static readonly string[] PlayMob = { "tap TakeChallenge", "frames 400", "screen", "tap Go", "frames 900" };

		static string[] Commands(string[] first, params string[] more)
		{
			string[] all = new string[first.Length + more.Length];
			first.CopyTo(all, 0);
			more.CopyTo(all, first.Length);
			return all;
		}

		// A server folder whose data file has the first mob of the shipped one only, changed by edit.
		internal static string Backend(Action<JsonObject> edit)
		{
			string shipped = Path.Combine(Path.GetDirectoryName(typeof(Host.Session).Assembly.Location), "Server", "startup.json");
			JsonObject file = (JsonObject)JsonNode.Parse(File.ReadAllText(shipped));
			JsonObject mob = (JsonObject)file["mobs"][0].DeepClone();
			edit(mob);
			file["mobs"] = new JsonArray(mob);
			string dir = HostProcess.NewDataFolder();
			File.WriteAllText(Path.Combine(dir, "startup.json"), file.ToJsonString());
			return dir;
		}

		// a mob of reaching 200 m before 1000 m, qualifying objective times: a rider left alone makes it on any track
		static Action<JsonObject> EasyMob(int objective)
		{
			return mob =>
			{
				mob["qualifObjective"] = objective;
				mob["requirements"]["maxDistance"] = 1000;
				mob["mission"]["missionType"] = "ReachDistance";
				mob["mission"]["missionAmount"] = 200;
			};
		}

		static string MobsFile(string backend) { return File.ReadAllText(Path.Combine(backend, "mobs.json")); }

		[Fact]
		public void TheMobScreenShowsTheRunningMob()
		{
			string output = HostProcess.Run(HostProcess.NewDataFolder(), Commands(ToMob, "screen", "quit"));
			string s = HostProcess.Screens(output)[1];

			Assert.Contains("gui: Mob (state Mob)", s);
			Assert.Contains("text: Skully hunt", s);
			Assert.Contains("text: Collect 300 skullies in one run", s);
			Assert.Contains("text: 0/3", s);
			Assert.Contains("text: Time Left: 5 day(s)", s);
			Assert.Contains("text: Not qualified yet", s);
			Assert.Contains("text: 10 Gems!", s);
			Assert.Contains("control: TakeChallenge", s);
		}

		[Fact]
		public void WithNoMobRunningTheMobButtonTellsWhenTheNextComes()
		{
			string backend = Backend(mob => mob["startOffsetDays"] = 2.5);
			string output = HostProcess.RunWithBackend(HostProcess.NewDataFolder(), backend, Commands(ToMob, "screen", "quit"));
			string s = HostProcess.Screens(output)[1];

			Assert.Contains("gui: MainMenu (state MainMenu)", s);
			Assert.Contains("popup: NextMobIn", s);
			Assert.Contains("text: 2 day(s)", s);
		}

		[Fact]
		public void AWonMobRunQualifiesAndIsCountedOnTheServer()
		{
			string backend = Backend(EasyMob(2));
			string output = HostProcess.RunWithBackend(HostProcess.NewDataFolder(), backend, Commands(Commands(ToMob, PlayMob), "screen",
				"key Mouse0 down", "frames 2", "key Mouse0 up", "frames 60", "screen", "tap MainMenu", "frames 300", "tap Mob", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("gui: MobDescription (state MobDescription)", s[1]);
			Assert.Contains("text: Skully hunt", s[1]);
			Assert.Contains("text: You made it!", s[2]);
			Assert.DoesNotContain("text: Not this time", s[2]);
			Assert.Contains("popup: MobQualifiedPlayAgain", s[3]);
			Assert.Contains("text: 1/2", s[4]);
			Assert.Contains("text: Qualified!", s[4]);
			Assert.Contains("\"p:local-player\":[", MobsFile(backend));
		}

		[Fact]
		public void ALostMobRunFailsAndCountsNothing()
		{
			string backend = Backend(mob => mob["requirements"]["maxDistance"] = 150);
			string output = HostProcess.RunWithBackend(HostProcess.NewDataFolder(), backend, Commands(Commands(ToMob, PlayMob), "screen",
				"key Mouse0 down", "frames 2", "key Mouse0 up", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("gui: MobResult (state MobResult)", s[2]);
			Assert.Contains("text: Not this time", s[2]);
			Assert.DoesNotContain("text: You made it!", s[2]);
			Assert.Contains("gui: TryAgain (state TryAgain)", s[3]);
			Assert.Contains("\"runs\":{}", MobsFile(backend));
		}

		// The won mob's end moves to the past, through the game's own save, as if the mob had ended.
		static void TheMobEnds(string data)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.Load();
			Assert.Single(gd.CompletedMobs);
			gd.AddOrUpdateCompletedMob(gd.CompletedMobs[0].id, DateUtil.ConvertToInt32(DateTime.UtcNow) - 60, false);
			gd.Save();
		}

		[Fact]
		public void AFinishedCompletedMobPaysItsPrizeOnceInTheMenu()
		{
			string backend = Backend(EasyMob(1)), data = HostProcess.NewDataFolder();
			string first = HostProcess.RunWithBackend(data, backend, Commands(Commands(ToMob, PlayMob),
				"key Mouse0 down", "frames 2", "key Mouse0 up", "frames 60", "screen", "quit"));
			Assert.Contains("popup: MobQualifiedCompleted", HostProcess.Screens(first)[2]);
			TheMobEnds(data);

			string second = HostProcess.RunWithBackend(data, backend, "frames 600", "screen", "tap OK", "frames 60", "screen", "frames 600", "screen", "quit");
			string[] s = HostProcess.Screens(second);
			Assert.Contains("popup: MobFinished", s[1]);
			Assert.Contains("text: 10 Gems!", s[1]);
			Assert.Matches("(?m)^text: Bucks\\r?\\ntext: 10\\r?$", s[3]);
			Assert.DoesNotContain("popup: MobFinished", s[3]);
		}
}
}
