// The daily reward, the incentive popups, rate us and the offer wall. The daily reward's
// streak grows day after day and a missed day starts it over; on reaching the menu the incentives
// show by priority one after the other (daily reward, rate us, new mob); after a run a
// shop nudge whose condition holds leads to the shop; "never" on rate us is remembered; the free
// bucks button opens the offer wall, which adds nothing. Each driven through the start with typed
// commands, the save and the session counters prepared as the game keeps them.
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class IncentivesTests
	{
		// A data folder whose first start signed in to Play Games, so later starts go to the menu.
		static string SignedIn()
		{
			string data = HostProcess.NewDataFolder();
			HostProcess.Run(data, "frames 300", "tap Login", "frames 120", "quit");
			return data;
		}

		// The last daily reward given some days ago, with the streak it had reached.
		static void LastRewardDaysAgo(string data, int days, int streak)
		{
			GameData gd = MissionsTests.Load(data);
			gd.LastDailyReward = DateTime.Now.Date.AddDays(-days);
			gd.ConsecutiveDays = streak;
			gd.Save();
		}

		// The player's counters in the player prefs (ConfigParams): sessions so far, the first start
		// a week ago, runs played, and the last rate question some days ago (none if negative).
		static void Counters(string data, int sessions, int plays, int lastRateQuestionDaysAgo)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			int today = (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay);
			PlayerPrefs.SetInt("SessionsCount", sessions);
			PlayerPrefs.SetString("FirstStartDate", (today - 7).ToString());
			PlayerPrefs.SetInt("PlaysCount", plays);
			if (lastRateQuestionDaysAgo >= 0)
			{
				PlayerPrefs.SetString("LastRateQuestionDate", (today - lastRateQuestionDaysAgo).ToString());
			}
			PlayerPrefs.Save();
		}

		[Fact]
		public void TheDailyRewardStreakGrowsAndAMissedDayStartsItOver()
		{
			string data = SignedIn();
			// yesterday was the first day: today is the second, worth 200
			LastRewardDaysAgo(data, 1, 1);
			string second = HostProcess.Run(data, "frames 300", "screen", "tap OK", "frames 60", "quit");
			Assert.Contains("popup: DailyReward", second);
			Assert.Contains("text: +200", second);
			GameData gd = MissionsTests.Load(data);
			Assert.Equal(2, gd.ConsecutiveDays);
			Assert.Equal(200, gd.PlayerSoftCash);

			// two days missed: back to the first day, worth 100
			LastRewardDaysAgo(data, 3, 2);
			string later = HostProcess.Run(data, "frames 300", "screen", "tap OK", "frames 60", "quit");
			Assert.Contains("text: +100", later);
			gd = MissionsTests.Load(data);
			Assert.Equal(1, gd.ConsecutiveDays);
			Assert.Equal(300, gd.PlayerSoftCash);
		}

		[Fact]
		public void TheMenuShowsItsIncentivesByPriorityOneAfterTheOther()
		{
			string data = SignedIn();
			LastRewardDaysAgo(data, 1, 0);
			// the fifth session, a week after the first start, after a run
			Counters(data, 4, 1, -1);
			string output = HostProcess.Run(data, "frames 300", "screen", "tap OK", "frames 60", "screen", "tap Cancel", "frames 60", "screen",
				"tap Close", "frames 60", "screen", "quit");
			string[] s = HostProcess.Screens(output);

			Assert.Contains("popup: DailyReward", s[1]);
			Assert.Contains("popup: RateUs", s[2]);
			Assert.Contains("popup: NewMobAvailable", s[3]);
			Assert.Contains("gui: MainMenu (state MainMenu)", s[4]);
			Assert.Contains("popup: none", s[4]);
		}

		[Fact]
		public void NeverOnRateUsIsRemembered()
		{
			string data = SignedIn();
			Counters(data, 4, 0, -1);
			string asked = HostProcess.Run(data, "frames 300", "screen", "tap No", "frames 60", "quit");
			Assert.Contains("popup: RateUs", asked);

			// days later, when a put-off question would be asked again, it isn't
			Counters(data, 9, 0, 5);
			string later = HostProcess.Run(data, "frames 300", "screen", "quit");
			Assert.DoesNotContain("popup: RateUs", later);
		}

		[Fact]
		public void AfterARunAShopNudgeLeadsToTheShop()
		{
			// plenty of skullies to spend
			string data = MissionsTests.SignedInWithAJumpToGo(2000);
			string output = HostProcess.Run(data, MissionsTests.Commands("frames 300", MissionsTests.RunToTheResult,
				MissionsTests.Times(5, MissionsTests.TapScreen), "screen", "tap Go", "frames 60", "screen",
				"tap Hats", "frames 30", "tap Beanie", "frames 30", "tap Yes", "frames 60", "tap Back", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("gui: Incentives (state Incentives)", s[2]);
			Assert.Contains("popup: InfoPopup", s[2]);
			Assert.Contains("text: You have plenty of skullies. Spend them in the shop!", s[2]);
			// the shop opens on the first tab with something to buy in skullies: the mounts' gear, a hat
			Assert.Contains("gui: Shop (state Shop)", s[3]);
			Assert.Contains("control: Hats", s[3]);
			Assert.DoesNotContain("control: Rider", s[3]);
			// the hat bought there is kept, and Back goes on to the end of the run
			Assert.Contains("gui: TryAgain (state TryAgain)", s[4]);
			GameData gd = MissionsTests.Load(data);
			Assert.True(gd.IsItemPurchased(4200));
			Assert.True(gd.PlayerSoftCash < 2000);
		}

		[Fact]
		public void FreeBucksOpensTheOfferWallWhichAddsNothing()
		{
			string data = HostProcess.NewDataFolder();
			string output = HostProcess.Run(data, HostProcess.FromMenu("tap GetBucks", "frames 60", "screen", "tap FreeBucks", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			Assert.Contains("control: FreeBucks", s[1]);
			// the wall opened and closed with no offers: its Processing note is gone and no bucks came
			Assert.Contains("gui: HardCashShop (state HardCashShop)", s[2]);
			Assert.Contains("popup: none", s[2]);
			Assert.DoesNotContain("no control named", output);
			Assert.Equal(0, MissionsTests.Load(data).PlayerHardCash);
		}
	}
}
