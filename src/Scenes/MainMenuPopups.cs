/*
 * The popups of the main menu, in one side panel ("Popups") that GUI3DPopupManager activates
 * while one of them shows: the incentives' popups, the quit confirmation, the difficulty choice,
 * the Processing and Error notes, and the shop's purchase popups.
 */
using UnityEngine;
using Result = GUI3DPopupManager.PopupResult;

namespace Scenes
{
	public static class MainMenuPopups
	{
		public static void Build(Transform root, Camera camera)
		{
			GUI3D panel = SceneParts.Panel(root, "Popups", camera);
			// SelectDifficulty reads the panel's transition to tell it is in a popup.
			panel.gameObject.AddComponent<GUI3DTransition>().ExecOutro = false;
			Transform popups = panel.transform;

			// The quit question of MainMenuQuit.
			GUI3DPopup confirm = SceneParts.Popup(popups, "Confirm", "Quit", string.Empty);
			SceneParts.PopupButton(confirm, "Yes", Result.Yes, -150f);
			SceneParts.PopupButton(confirm, "No", Result.No, 150f);

			GUI3DPopup processing = SceneParts.Popup(popups, "Processing", "Processing...", string.Empty);
			processing.Icon = SceneParts.Child(processing.transform, "Icon", new Vector3(0f, -60f, -1f)).AddComponent<GUI3DObject>();

			GUI3DPopup error = SceneParts.Popup(popups, "Error", "Error", string.Empty);
			SceneParts.PopupButton(error, "OK", Result.OK, 0f);
			MainMenuPanels.VersusPopups(popups);

			// The offer wall incentive's note while the reward is being fetched.
			GUI3DPopup gettingReward = SceneParts.Popup(popups, "GettingReward", "Getting your reward...", string.Empty);
			SceneParts.PopupButton(gettingReward, "OK", Result.OK, 0f);

			DailyReward(popups);
			RateUs(popups);

			GUI3DPopup enableCloud = SceneParts.Popup(popups, "EnableCloud", "Cloud save", "Keep your progress in the cloud?");
			enableCloud.gameObject.AddComponent<EnableCloudPopup>();
			SceneParts.PopupButton(enableCloud, "Yes", Result.Yes, -150f);
			SceneParts.PopupButton(enableCloud, "No", Result.No, 150f);

			GUI3DPopup newMob = SceneParts.Popup(popups, "NewMobAvailable", "New mob available!", string.Empty);
			NewMobAvailablePopup newMobPopup = newMob.gameObject.AddComponent<NewMobAvailablePopup>();
			newMobPopup.MobSubtitle = SceneParts.Text(newMob.transform, "MobSubtitle", string.Empty, new Vector3(0f, 90f, -1f));
			newMobPopup.MobIcon = SceneParts.Child(newMob.transform, "MobIcon", new Vector3(0f, -20f, -1f)).AddComponent<GUI3DObject>();
			// Success sends the menu on to the mob screen.
			SceneParts.PopupButton(newMob, "Go", Result.Success, -150f);
			SceneParts.PopupButton(newMob, "Close", Result.Cancel, 150f);

			GUI3DPopup offerWall = SceneParts.Popup(popups, "OfferWallReward", "Reward", string.Empty);
			offerWall.gameObject.AddComponent<OfferWallReward>().Reward = SceneParts.Text(offerWall.transform, "Reward", string.Empty, new Vector3(0f, -20f, -1f));
			SceneParts.PopupButton(offerWall, "OK", Result.OK, 0f);

			// FinishedMobsManager's note, the next mob's time, the sign-in question.
			MobScreens.MainMenuPopups(popups);

			SelectDifficulty(popups);
			Shop(popups);
			MainMenuPanels.TaggedMissionPopup(popups);
		}

		/// <summary>
		/// The popups of the shop's purchase flow, named as ShopPrefabs gives them to the items:
		/// the question before buying, the note that the money isn't enough (Yes leads to the
		/// shop's money tab), the item's details, the question before opening a page, the item just
		/// bought, and the daily offer. The InGame scene's popups have them too, for its shop.
		/// </summary>
		internal static void Shop(Transform popups)
		{
			GUI3DPopup buy = SceneParts.Popup(popups, ShopPrefabs.BuyPopup, "Buy", string.Empty);
			buy.Icon = SceneParts.Child(buy.transform, "Icon", new Vector3(-200f, 40f, -1f)).AddComponent<GUI3DObject>();
			BuyPopup buyPopup = buy.gameObject.AddComponent<BuyPopup>();
			SceneParts.Text(buy.transform, "PriceLabel", "Price:", new Vector3(-80f, -60f, -1f));
			buyPopup.Price = SceneParts.Text(buy.transform, "Price", string.Empty, new Vector3(40f, -60f, -1f));
			SceneParts.PopupButton(buy, "Yes", Result.Yes, -150f);
			SceneParts.PopupButton(buy, "No", Result.No, 150f);

			GUI3DPopup notEnough = SceneParts.Popup(popups, ShopPrefabs.NotEnoughMoneyPopup, "Not enough money", "You don't have enough money. Get more?");
			SceneParts.PopupButton(notEnough, "Yes", Result.Yes, -150f);
			SceneParts.PopupButton(notEnough, "No", Result.No, 150f);

			GUI3DPopup info = SceneParts.Popup(popups, ShopPrefabs.ItemInfoPopup, "Item", string.Empty);
			info.Icon = SceneParts.Child(info.transform, "Icon", new Vector3(-200f, 40f, -1f)).AddComponent<GUI3DObject>();
			info.gameObject.AddComponent<InfoPopup>();
			SceneParts.PopupButton(info, "OK", Result.OK, 0f);

			GUI3DPopup confirmURL = SceneParts.Popup(popups, ShopPrefabs.ConfirmURLPopup, "Open page", string.Empty);
			confirmURL.Icon = SceneParts.Child(confirmURL.transform, "Icon", new Vector3(-200f, 40f, -1f)).AddComponent<GUI3DObject>();
			SceneParts.PopupButton(confirmURL, "Yes", Result.Yes, -150f);
			SceneParts.PopupButton(confirmURL, "No", Result.No, 150f);

			GUI3DPopup purchased = SceneParts.Popup(popups, "PurchasedItem", "Item bought", string.Empty);
			purchased.Icon = SceneParts.Child(purchased.transform, "Icon", new Vector3(0f, -20f, -1f)).AddComponent<GUI3DObject>();
			purchased.gameObject.AddComponent<PurchasedItemPopup>();
			SceneParts.PopupButton(purchased, "OK", Result.OK, 0f);

			// DailyOfferButton's popup: Yes buys the offer's item at its sale price, then uses it.
			GUI3DPopup dailyOffer = SceneParts.Popup(popups, "DailyOffer", "Daily offer", string.Empty);
			dailyOffer.Icon = SceneParts.Child(dailyOffer.transform, "Icon", new Vector3(-200f, 40f, -1f)).AddComponent<GUI3DObject>();
			BuyPopup buyOffer = dailyOffer.gameObject.AddComponent<BuyPopup>();
			buyOffer.Price = SceneParts.Text(dailyOffer.transform, "Price", string.Empty, new Vector3(40f, -60f, -1f));
			buyOffer.BuyOnYes = true;
			buyOffer.NotEnoughMoneyPopup = ShopPrefabs.NotEnoughMoneyPopup;
			SceneParts.PopupButton(dailyOffer, "Yes", Result.Yes, -150f);
			SceneParts.PopupButton(dailyOffer, "No", Result.No, 150f);
		}

		static void DailyReward(Transform popups)
		{
			GUI3DPopup popup = SceneParts.Popup(popups, "DailyReward", "Daily reward", string.Empty);
			DailyRewardPopup daily = popup.gameObject.AddComponent<DailyRewardPopup>();
			// The streak pays by the day, up to the fourth: today's frame lit, the days before it spent.
			daily.FrameOnSkinGroup = daily.FrameOffSkinGroup = "DailyReward";
			daily.FrameOnSkinName = "Day_On";
			daily.FrameOffSkinName = "Day_Off";
			daily.Days = new GUI3DFrame[4];
			for (int i = 0; i < daily.Days.Length; i++)
			{
				GUI3DFrame frame = SceneParts.Child(popup.transform, "Day" + (i + 1), new Vector3(-165f + i * 110f, 40f, -1f)).AddComponent<GUI3DFrame>();
				frame.ObjectSize = new Vector2(100f, 100f);
				SceneParts.Text(frame.transform, "Label", "Day " + (i + 1), Vector3.back);
				daily.Days[i] = frame;
			}
			daily.SkulliesEarned = SceneParts.Text(popup.transform, "SkulliesEarned", string.Empty, new Vector3(0f, -60f, -1f));
			SceneParts.PopupButton(popup, "OK", Result.OK, 0f);
		}

		static void RateUs(Transform popups)
		{
			GUI3DPopup popup = SceneParts.Popup(popups, "RateUs", "Rate us", "Do you like the game? Rate it!");
			RateUsPopUp rate = popup.gameObject.AddComponent<RateUsPopUp>();
			rate.DontShowAgain = SceneParts.Checkbox(popup.transform, "DontShowAgain", -100f, -60f);
			SceneParts.PopupButton(popup, "Yes", Result.Yes, -200f);
			SceneParts.PopupButton(popup, "Cancel", Result.Cancel, 0f);
			SceneParts.PopupButton(popup, "No", Result.No, 200f);
		}

		static void SelectDifficulty(Transform popups)
		{
			GUI3DPopup popup = SceneParts.Popup(popups, "SelectDifficulty", "Select difficulty", string.Empty);
			SelectDifficultyPopup select = popup.gameObject.AddComponent<SelectDifficultyPopup>();
			select.LevelUnlockText = SceneParts.Text(popup.transform, "LevelUnlock", string.Empty, new Vector3(0f, -90f, -1f));
			select.LevelNum = SceneParts.Text(popup.transform, "LevelNum", string.Empty, new Vector3(150f, -90f, -1f));
			select.LevelStar = SceneParts.Child(popup.transform, "LevelStar", new Vector3(150f, -90f, -1f)).AddComponent<GUI3DObject>();
			DifficultyButton(popup, "Easy", DifficultyType.Easy, -225f);
			DifficultyButton(popup, "Normal", DifficultyType.Normal, -75f);
			DifficultyButton(popup, "Hard", DifficultyType.Hard, 75f);
			DifficultyButton(popup, "Nightmare", DifficultyType.Nightmare, 225f);
			SceneParts.PopupButton(popup, "Close", Result.Cancel, 0f);
		}

		static void DifficultyButton(GUI3DPopup popup, string name, DifficultyType difficulty, float x)
		{
			GUI3DButton button = SceneParts.Button(popup.transform, name, null, x, 20f);
			button.ObjectSize = new Vector2(140f, 80f);
			button.gameObject.AddComponent<SelectDifficulty>().Difficulty = difficulty;
		}
	}
}
