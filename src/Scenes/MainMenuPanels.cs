/*
 * The GUI3D panels of the main menu, one per state of MainMenuTransitions, each named as its
 * state, with the buttons that fire the transitions out of it. The shop panels (Shop,
 * HardCashShop and the customization screens SelectCharacter/Hat/Scarf/Snowboard) are in
 * MainMenuShop.cs, the leaderboard's in LeaderboardScreen.cs, the mob's in MobScreens.cs; the
 * versus panel gets only its Back button here.
 */
using UnityEngine;

namespace Scenes
{
	public static partial class MainMenuPanels
	{
		/// <summary>Builds every panel under the manager's object.</summary>
		public static void Build(Transform root, Camera camera)
		{
			// Start: shown while SocialChecker decides between the social login and the menu.
			SceneParts.Panel(root, "Start", camera);
			LoginSocial(root, camera);
			// Incentives: MainMenuIncentives shows the popups the player has earned from here.
			SceneParts.Panel(root, "Incentives", camera);
			MainMenu(root, camera);
			Settings(root, camera);
			Preferences(root, camera);
			SelectBoosts(root, camera);
			SelectLevel(root, camera);
			MoreGames(root, camera);

			// Panels whose inner parts belong to the shop, missions, leaderboard, mob and versus
			// screens: only the way back here.
			Shop(root, camera);
			HardCashShop(root, camera);
			MissionStatus(root, camera);
			CheatConsole(root, camera);
			LeaderboardScreen.Build(root, camera);
			MobScreens.MainMenuPanel(root, camera);
			Versus(root, camera);
			SelectCharacter(root, camera);
			SelectGear(root, camera, "SelectHat", "Hat");
			SelectGear(root, camera, "SelectScarf", "Scarf");
			SelectGear(root, camera, "SelectSnowboard", "Snowboard");
			// Credits inside the menu (from Settings): the terrain fades out while it shows.
			BackOnly(root, camera, "Credits", null, null, null, null);
		}

		internal static Transform BackOnly(Transform root, Camera camera, string name, string extra, string extraTransition, string extra2, string extra2Transition)
		{
			Transform panel = SceneParts.Panel(root, name, camera).transform;
			SceneParts.Text(panel, "Title", name, new Vector3(0f, 330f, 0f));
			SceneParts.Button(panel, "Back", "Back", -400f, -320f);
			if (extra != null)
			{
				SceneParts.Button(panel, extra, extraTransition, 400f, -320f);
			}
			if (extra2 != null)
			{
				SceneParts.Button(panel, extra2, extra2Transition, 400f, 320f);
			}
			return panel;
		}

		static void LoginSocial(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "LoginSocial", camera).transform;
			SceneParts.LocalizedText(panel, "Title", "LoginSocial", "Title", new Vector3(0f, 200f, 0f));
			SceneParts.Button(panel, "Login", null, 0f, 0f).gameObject.AddComponent<LoginSocialButton>();
			SceneParts.Button(panel, "Cancel", null, 0f, -120f).gameObject.AddComponent<CancelLoginSocialButton>();
		}

		static void MainMenu(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "MainMenu", camera).transform;

			// Play goes through the customization screens (Preferences, SelectBoosts, SelectLevel).
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Play", "GoPreferences", 0f, -200f).gameObject.AddComponent<PlayButton>();
			SceneParts.Button<PlayHillsButton>(panel, "PlayHills", "LoadInGame", -250f, -300f);
			SceneParts.Button<PlayCavesButton>(panel, "PlayCaves", "LoadInGame", 250f, -300f);

			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Options", "GoSettings", -420f, 320f);
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Shop", "GoShop", 420f, 320f);
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "GetBucks", "GoHardCashShop", 420f, 220f);
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Missions", "GoMissionStatus", -420f, 220f);
			// Signed out, these sign in and show the platform's boards; signed in, Leaderboards opens
			// the game's own leaderboard screen.
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Leaderboards", "GoLeaderboard", -420f, 120f).gameObject.AddComponent<LeaderboardsButton>();
			LeaderboardsButton achievements = SceneParts.Button(panel, "Achievements", null, -200f, 120f).gameObject.AddComponent<LeaderboardsButton>();
			achievements.OpenType = LeaderboardsButton.Tab.Achievements;
			achievements.checkFacebook = false;
			SceneParts.Button(panel, "Mob", null, 420f, 120f).gameObject.AddComponent<QueryMobsButton>();
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Versus", "GoVersus", 420f, 20f);
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "MoreGames", "GoMoreGames", -420f, 20f);
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Credits", "LoadCredits", -420f, -80f);

			// The player's skullies (soft cash) and bucks (hard cash), each under its name.
			CashCounter(panel, "Skullies", PlayerSkullies.CashType.Soft, -150f);
			CashCounter(panel, "Bucks", PlayerSkullies.CashType.Hard, 150f);

			GameObject highscore = SceneParts.Child(panel, "Highscore", new Vector3(0f, 330f, 0f));
			highscore.AddComponent<GUI3DText>();
			highscore.AddComponent<MainMenuHighscoreGUI>();

			// The tap-to-play prompt: TapToPlayPanelEnabler plays its own intro and outro, so the
			// transition manager doesn't wait for it.
			GameObject tapToPlay = SceneParts.Child(panel, "TapToPlayPanel", new Vector3(0f, -100f, 0f));
			GUI3DTransition transition = tapToPlay.AddComponent<GUI3DTransition>();
			transition.ExecOutro = false;
			transition.StartOnEnable = false;
			TapToPlayPanelEnabler enabler = tapToPlay.AddComponent<TapToPlayPanelEnabler>();
			enabler.text = SceneParts.Text(tapToPlay.transform, "TapToPlayText", "Tap to play!", Vector3.zero);
			SceneParts.Button(tapToPlay.transform, "TapToPlay", null, 0f, -40f).gameObject.AddComponent<InstantActionButton>();
		}

		static void CashCounter(Transform panel, string name, PlayerSkullies.CashType type, float x)
		{
			SceneParts.Text(panel, name + "Label", name, new Vector3(x, 270f, 0f));
			GUI3DText count = SceneParts.Text(panel, name, string.Empty, new Vector3(x, 230f, 0f));
			PlayerSkullies counter = count.gameObject.AddComponent<PlayerSkullies>();
			counter.Text = count;
			counter.Type = type;
		}

		static void Settings(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "Settings", camera).transform;
			panel.gameObject.AddComponent<SaveConfigParams>();
			SceneParts.Text(panel, "Title", "Settings", new Vector3(0f, 330f, 0f));

			SceneParts.Slider(panel, "Music", 0f, 240f).gameObject.AddComponent<MusicVolume>();
			SceneParts.Slider(panel, "FX", 0f, 150f).gameObject.AddComponent<FXVolume>();
			SceneParts.Checkbox(panel, "Gore", -300f, 60f).gameObject.AddComponent<GoreCheckbox>();
			SceneParts.Checkbox(panel, "Cloud", 0f, 60f).gameObject.AddComponent<ICloudCheckbox>();
			SceneParts.Checkbox(panel, "SocialLogin", 300f, 60f).gameObject.AddComponent<LoginSocialCheckbox>();

			// One quality level at a time, like radio buttons.
			GameObject quality = SceneParts.Child(panel, "Quality", new Vector3(0f, -40f, 0f));
			quality.AddComponent<GUI3DOption>();
			quality.AddComponent<SelectQualitySettings>();
			QualityCheckbox(quality.transform, "Low", ConfigParams.Quality.LOW, -300f);
			QualityCheckbox(quality.transform, "Standard", ConfigParams.Quality.STANDARD, 0f);
			QualityCheckbox(quality.transform, "High", ConfigParams.Quality.HIGH, 300f);

			SceneParts.Button(panel, "Tutorial", null, -250f, -160f).gameObject.AddComponent<PlayTutorialButton>();
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Credits", "GoCredits", 250f, -160f);
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "CheatConsole", "GoCheatConsole", 400f, -320f);
			SceneParts.Button(panel, "Back", "Back", -400f, -320f);
		}

		// The debug console (from Settings): wipes the cash or the whole progress, here and on the server,
		// drops the chosen mob or versus when it opens, and steps through the hints.
		static void CheatConsole(Transform root, Camera camera)
		{
			Transform panel = BackOnly(root, camera, "CheatConsole", null, null, null, null);
			panel.gameObject.AddComponent<ResetLevelPreferences>();
			SceneParts.Button(panel, "ResetProgress", null, 0f, 100f).gameObject.AddComponent<ResetProgress>();
			SceneParts.Button(panel, "ResetSkullies", null, -250f, -20f).gameObject.AddComponent<ResetSkullies>();
			SceneParts.Button(panel, "ResetBucks", null, 250f, -20f).gameObject.AddComponent<ResetBucks>();
			Hints hints = LoadingParts.Hint(panel);
			SceneParts.Button(panel, "NextHint", null, 0f, -120f).gameObject.AddComponent<HintsDebugButton>().Hint = hints;
			DevPanels(panel);
		}

		// The developer panels, drawn with OnGUI while the console shows, each in its own corner.
		static void DevPanels(Transform panel)
		{
			GameObject dev = SceneParts.Child(panel, "DevPanels", Vector3.zero);
			LeaderboardTester scores = dev.AddComponent<LeaderboardTester>();
			scores.boxPosX = 0;
			scores.boxPosY = 0;
			LeaderboardTypeTester types = dev.AddComponent<LeaderboardTypeTester>();
			types.boxPosX = 0;
			types.boxPosY = 130;
			PlayerInfoTester info = dev.AddComponent<PlayerInfoTester>();
			info.boxPosX = 810;
			info.boxPosY = 0;
			PlayerSessionTester session = dev.AddComponent<PlayerSessionTester>();
			session.boxPosX = 810;
			session.boxPosY = 470;
			ReceiptValidatorTester receipts = dev.AddComponent<ReceiptValidatorTester>();
			receipts.boxPosX = 1140;
			receipts.boxPosY = 0;
			SolnoLioPlayerInfoTester solnoLio = dev.AddComponent<SolnoLioPlayerInfoTester>();
			solnoLio.boxPosX = 0;
			solnoLio.boxPosY = 740;
			// after the leaderboard type form, whose Save is pressed first while it shows
			dev.AddComponent<GameDataTest>();
			dev.AddComponent<GooglePlusTest>();
			dev.AddComponent<TestGamePad>();
			dev.AddComponent<PreloaderButtonScript>();
		}

		static void QualityCheckbox(Transform option, string name, ConfigParams.Quality quality, float x)
		{
			SceneParts.Checkbox(option, name, x, 0f).gameObject.AddComponent<QualitySettingCheckbox>().QualitySetting = quality;
		}

		static void Preferences(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "Preferences", camera).transform;
			SceneParts.Text(panel, "Title", "Preferences", new Vector3(0f, 330f, 0f));
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Character", "GoSelectCharacter", -300f, 150f);
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Hat", "GoSelectHat", 300f, 150f);
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Scarf", "GoSelectScarf", -300f, 0f);
			SceneParts.Button<GUI3DButtonActivateTransitions>(panel, "Snowboard", "GoSelectSnowboard", 300f, 0f);
			SceneParts.Button(panel, "Next", "GoNext", 400f, -320f);
			SceneParts.Button(panel, "Back", "Back", -400f, -320f);
		}

		static void SelectBoosts(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "SelectBoosts", camera).transform;
			SceneParts.Text(panel, "Title", "SelectBoosts", new Vector3(0f, 330f, 0f));
			SceneParts.Button(panel, "GetBucks", "GoHardCashShop", 400f, 320f);
			SceneParts.Button(panel, "Next", "GoNext", 400f, -320f);
			SceneParts.Button(panel, "Back", "Back", -400f, -320f);
		}

		static void SelectLevel(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "SelectLevel", camera).transform;
			SceneParts.Text(panel, "Title", "SelectLevel", new Vector3(0f, 330f, 0f));
			// A level button opens the SelectDifficulty popup, whose buttons load the game.
			SceneParts.Button(panel, "Hills", null, -250f, 50f).gameObject.AddComponent<SelectLevel>().Location = LocationType.FrozenLane;
			SceneParts.Button(panel, "Caves", null, 250f, 50f).gameObject.AddComponent<SelectLevel>().Location = LocationType.IcyCaves;
			SceneParts.Button(panel, "GetBucks", "GoHardCashShop", 400f, 320f);
			SceneParts.Button(panel, "Next", "GoNext", 400f, -320f).gameObject.AddComponent<NextButton>();
			SceneParts.Button(panel, "Back", "Back", -400f, -320f);
		}

		static void MoreGames(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "MoreGames", camera).transform;
			SceneParts.Text(panel, "Title", "MoreGames", new Vector3(0f, 330f, 0f));
			MoreGamesButton game = SceneParts.Button(panel, "MoreGame", null, 0f, 0f).gameObject.AddComponent<MoreGamesButton>();
			game.gameIdForFlurry = "MoreGames";
			game.androidURL = "market://search?q=pub:";
			game.iOSURL_iPhone_And_iPod = string.Empty;
			game.iOSURL_iPad = string.Empty;
			SceneParts.Button(panel, "Back", "Back", -400f, -320f);
		}
	}
}
