// Issue: the shop. Buy an item with skullies or bucks (the price is taken and the item kept; without
// the money the not-enough-money popup shows and nothing changes), and a real-money pack that the
// store never gets paid for (nothing is granted), each driven through the start with typed commands.
// The player starts with no skullies and no bucks, and nothing in the main menu gives any, so the
// item bought is the catalogue's free rider (price 0) and the paid ones end at the not-enough-money
// popup.
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class ShopTests
	{

		static void HasMoney(string screen, int skullies, int bucks)
		{
			Assert.Matches("(?m)^text: Skullies:\\r?\\ntext: " + skullies + "\\r?$", screen);
			Assert.Matches("(?m)^text: Bucks:\\r?\\ntext: " + bucks + "\\r?$", screen);
		}

		[Fact]
		public void BuyingAnItemKeepsItAndWithoutTheMoneyNothingChanges()
		{
			string data = HostProcess.NewDataFolder();
			string first = HostProcess.Run(data, HostProcess.FromMenu(
				"tap Play", "frames 60", "tap Hat", "frames 60", "screen",
				"tap Beanie", "frames 30", "screen",
				"tap Yes", "frames 30", "screen",
				"tap No", "frames 30", "screen",
				"tap Back", "frames 60", "tap Character", "frames 60", "tap Rider", "frames 30", "screen",
				"tap Yes", "frames 30", "screen", "quit"));
			string[] s = HostProcess.Screens(first);

			Assert.Contains("gui: SelectHat (state SelectHat)", s[1]);
			Assert.Contains("control: Beanie", s[1]);
			HasMoney(s[1], 0, 0);
			// a hat priced in skullies: the buy question with its price, then not enough money
			Assert.Contains("popup: BuyItem", s[2]);
			Assert.Contains("text: 2,000", s[2]);
			Assert.Contains("popup: NotEnoughMoney", s[3]);
			Assert.Contains("popup: none", s[4]);
			HasMoney(s[4], 0, 0);
			// the free rider: bought for its price, 0
			Assert.Contains("gui: SelectCharacter (state SelectCharacter)", s[5]);
			Assert.Contains("popup: BuyItem", s[5]);
			Assert.Contains("popup: none", s[6]);

			// after a restart the rider is owned (tapping it equips it and goes back, no buy question)
			// and the hat is not (the buy question again), with the money as it was
			string second = HostProcess.Run(data, HostProcess.FromMenu(
				"tap Play", "frames 60", "tap Hat", "frames 60", "tap Beanie", "frames 30", "screen",
				"tap No", "frames 30", "tap Back", "frames 60", "tap Character", "frames 60", "screen",
				"tap Rider", "frames 60", "screen", "quit"));
			string[] t = HostProcess.Screens(second);
			Assert.Contains("popup: BuyItem", t[1]);
			HasMoney(t[1], 0, 0);
			Assert.Contains("gui: SelectCharacter (state SelectCharacter)", t[2]);
			Assert.Contains("popup: none", t[3]);
			Assert.Contains("gui: Preferences (state Preferences)", t[3]);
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
			HasMoney(s[1], 0, 0);
			// the store answers that it wasn't paid: the error, and no bucks
			Assert.Contains("popup: Error", s[2]);
			Assert.Contains("text: The operation could not be completed", s[2]);
			Assert.Contains("popup: none", s[3]);

			string second = HostProcess.Run(data, HostProcess.FromMenu("tap GetBucks", "frames 60", "screen", "quit"));
			string[] t = HostProcess.Screens(second);
			Assert.Contains("control: Pile of bucks", t[1]);
			HasMoney(t[1], 0, 0);
		}
	}
}
