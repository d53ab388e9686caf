// The shop, the character and the daily offer. Buy with skullies or bucks (the price taken,
// the item kept; a currency pack bought again and again; without the money the not-enough-money popup and nothing changes), upgrade (each
// level costs more and the run uses it), equip and select (kept for the menu and the next run),
// consumables (shown in the run and used up), the daily offer (at its sale price, bought and
// equipped), a real-money pack the store never gets paid for (nothing granted); each driven through
// the start with typed commands.
// The player starts with no money, so each test first writes skullies and bucks into the save
// through the game's own FF_GameData, and signs in at the start, so that the game reads that save.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ShopTests
	{
		// signed in from the social login offer: the game loads the save and the menu comes again
		static string[] Start(params string[] more)
		{
			string[] all = new string[more.Length + 5];
			new[] { "frames 300", "tap Login", "frames 200", "tap Shop", "frames 60" }.CopyTo(all, 0);
			more.CopyTo(all, 5);
			return all;
		}

		static void Give(string data, int skullies, int bucks)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.PlayerSoftCash = skullies;
			gd.PlayerHardCash = bucks;
			gd.Save();
		}

		static GameData Saved(string data)
		{
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			GameData gd = new FF_GameData();
			gd.Load();
			return gd;
		}

		static void HasMoney(string screen, string skullies, string bucks)
		{
			Assert.Matches("(?m)^text: Skullies:\\r?\\ntext: " + skullies + "\\r?$", screen);
			Assert.Matches("(?m)^text: Bucks:\\r?\\ntext: " + bucks + "\\r?$", screen);
		}

		// the texts of the shop entry named name, up to the next entry's name
		static void EntryShows(string screen, string name, string text)
		{
			Assert.Matches("(?m)^text: " + name + "\\r?\\n(text: .*\\r?\\n){0,4}?text: " + text + "\\r?$", screen);
		}

		[Fact]
		public void BuyingWithSkulliesOrBucksTakesThePriceAndKeepsTheItem()
		{
			string data = HostProcess.NewDataFolder();
			Give(data, 30000, 60);
			string[] buyPile = { "tap Pile of skullies", "frames 30", "tap Yes", "frames 30" };
			string output = HostProcess.Run(data, Start(MissionsTests.Commands(
				"tap Zombie", "frames 30", "screen", "tap Yes", "frames 30", "screen",
				"tap Samurai", "frames 30", "tap Yes", "frames 30", "screen",
				"tap Diva", "frames 30", "tap Yes", "frames 30", "screen", "tap No", "frames 30", "screen",
				"tap Skullies", "frames 60", buyPile, buyPile, "screen", "quit")));
			string[] s = HostProcess.Screens(output);

			// the question with the price in skullies, then the price taken and the rider owned
			Assert.Contains("popup: BuyItem", s[1]);
			Assert.Contains("text: 25,000", s[1]);
			HasMoney(s[2], "5,000", "60");
			EntryShows(s[2], "Zombie", "Owned");
			// in bucks
			HasMoney(s[3], "5,000", "20");
			EntryShows(s[3], "Samurai", "Owned");
			// 60 bucks, 20 held: the not-enough-money popup, and nothing changes
			Assert.Contains("popup: NotEnoughMoney", s[4]);
			Assert.Contains("popup: none", s[5]);
			HasMoney(s[5], "5,000", "20");
			EntryShows(s[5], "Diva", "60");
			// a pack of 5,000 skullies for 10 bucks, bought twice
			HasMoney(s[6], "15,000", "0");
			EntryShows(s[6], "Pile of skullies", "10");

			GameData saved = Saved(data);
			Assert.Equal(15000, saved.PlayerSoftCash);
			Assert.Equal(0, saved.PlayerHardCash);
			Assert.True(saved.IsItemPurchased(3));
			Assert.True(saved.IsItemPurchased(2));
			Assert.False(saved.IsItemPurchased(4));
		}

		[Fact]
		public void EachUpgradeLevelCostsMoreAndTheRunUsesIt()
		{
			string data = HostProcess.NewDataFolder();
			Give(data, 0, 50);
			string output = HostProcess.Run(data, Start(
				"tap Upgrades", "frames 60", "tap NextPage", "frames 120", "screen",
				"tap Skully multiplier", "frames 30", "tap Yes", "frames 30", "screen",
				"tap Skully multiplier", "frames 30", "tap Yes", "frames 30", "screen",
				"tap Play", "frames 400", "tap SkipIntro", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			EntryShows(s[1], "Skully multiplier", "10");
			HasMoney(s[2], "0", "40");
			EntryShows(s[2], "Skully multiplier", "20");
			HasMoney(s[3], "0", "20");
			EntryShows(s[3], "Skully multiplier", "40");
			// the run counts each skully three times, as the HUD says
			Assert.Contains("gui: Hud (state Hud)", s[4]);
			Assert.Contains("text: x3", s[4]);
			Assert.Equal(2, Saved(data).GetItemUpgrades(110));
		}

		[Fact]
		public void EquippedAndSelectedItemsAreKeptForTheRider()
		{
			string data = HostProcess.NewDataFolder();
			Give(data, 100000, 0);
			string output = HostProcess.Run(data, Start(
				"tap Zombie", "frames 30", "tap Yes", "frames 30", "screen",
				"tap Mounts", "frames 60", "tap Jetpacks", "frames 60", "tap Turbo pack", "frames 30", "tap Yes", "frames 30", "screen",
				"tap Worlds", "frames 60", "tap Dark tunnels", "frames 30", "tap Yes", "frames 30", "screen",
				"tap Back", "frames 60", "tap Play", "frames 60", "tap Hat", "frames 60",
				"tap Beanie", "frames 30", "tap Yes", "frames 30", "tap Beanie", "frames 60", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			EntryShows(s[1], "Zombie", "Equipped");
			EntryShows(s[2], "Turbo pack", "Equipped");
			EntryShows(s[3], "Dark tunnels", "Selected");
			// the hat bought on the customization screen, then worn: back to the rider's preferences
			Assert.Contains("gui: Preferences (state Preferences)", s[4]);

			// kept for the menu's rider and the next run's, which CharBuilder builds from them
			Application.Configure(data, RuntimePlatform.Android, NetworkReachability.ReachableViaLocalAreaNetwork);
			Assert.Equal(3, PlayerPrefs.GetInt("ShopEquip_Character"));
			Assert.Equal(4101, PlayerPrefs.GetInt("ShopEquip_Jetpack"));
			Assert.Equal(4200, PlayerPrefs.GetInt("ShopEquip_Hat"));
			Assert.Equal(5001, PlayerPrefs.GetInt("ShopSelect_World"));
			Assert.Equal(100000 - 25000 - 8000 - 30000 - 2000, Saved(data).PlayerSoftCash);
		}

		[Fact]
		public void ConsumablesAreShownInTheRunAndUsedUp()
		{
			string data = HostProcess.NewDataFolder();
			Give(data, 2000, 0);
			string output = HostProcess.Run(data, Start(
				"tap Boosts", "frames 60", "tap Early start", "frames 30", "tap Yes", "frames 30",
				"tap Early start", "frames 30", "tap Yes", "frames 30", "screen",
				"tap Play", "frames 400", "tap SkipIntro", "frames 60", "screen", "tap EarlyStart", "frames 60", "quit"));
			string[] s = HostProcess.Screens(output);

			EntryShows(s[1], "Early start", "x2");
			HasMoney(s[1], "500", "0");
			Assert.Contains("control: EarlyStart", s[2]);
			Assert.Matches(@"text: EarlyStart\r?\ntext: x2", s[2]);
			Assert.Equal(1, Saved(data).GetItemCount(201));
		}

		[Fact]
		public void TheDailyOfferIsSoldAtItsSalePriceAndBuyingItEquipsIt()
		{
			string data = HostProcess.NewDataFolder();
			Give(data, 30000, 0);
			string output = HostProcess.Run(data, Start(
				"tap Mounts", "frames 60", "tap Hats", "frames 60", "screen",
				"tap DailyOffer", "frames 30", "screen", "tap Yes", "frames 30", "screen", "quit"));
			string[] s = HostProcess.Screens(output);

			// the top hat (6,000) at half its price while the offer runs
			EntryShows(s[1], "Top hat", "3,000");
			Assert.Contains("text: 50%", s[1]);
			Assert.Contains("popup: DailyOffer", s[2]);
			Assert.Contains("text: 3,000", s[2]);
			HasMoney(s[3], "27,000", "0");
			EntryShows(s[3], "Top hat", "Equipped");
			Assert.True(Saved(data).IsItemPurchased(4201));
			Assert.Equal(4201, PlayerPrefs.GetInt("ShopEquip_Hat"));
		}

		[Fact]
		public void ARealMoneyPackTheStoreIsNotPaidForGrantsNothing()
		{
			string data = HostProcess.NewDataFolder();
			string first = HostProcess.Run(data, HostProcess.FromMenu(
				"tap GetBucks", "frames 60", "screen",
				"tap Pile of bucks", "frames 30", "screen",
				"tap OK", "frames 30", "screen", "quit"));
			string[] s = HostProcess.Screens(first);

			Assert.Contains("gui: HardCashShop (state HardCashShop)", s[1]);
			Assert.Contains("control: Pile of bucks", s[1]);
			Assert.Contains("text: $0.99", s[1]);
			HasMoney(s[1], "0", "0");
			// the store answers that it wasn't paid: the error, and no bucks
			Assert.Contains("popup: Error", s[2]);
			Assert.Contains("text: The operation could not be completed", s[2]);
			Assert.Contains("popup: none", s[3]);

			string second = HostProcess.Run(data, HostProcess.FromMenu("tap GetBucks", "frames 60", "screen", "quit"));
			string[] t = HostProcess.Screens(second);
			Assert.Contains("control: Pile of bucks", t[1]);
			HasMoney(t[1], "0", "0");
		}
	}
}
