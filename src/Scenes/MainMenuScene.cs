/*
 * The main menu scene: the drifting camera over the rolling backdrop (MainMenuWorld), the GUI3D
 * manager starting at the Start state with the MainMenuTransitions list, its panels
 * (MainMenuPanels) and popups (MainMenuPopups), and the scripts that run the menu: music and
 * sounds, incentives, the social check, the quit question and finished mobs.
 */
using UnityEngine;

namespace Scenes
{
	public static class MainMenuScene
	{
		[SceneBuilder("MainMenu", 2)]
		static void Build()
		{
			Camera camera = SceneParts.MainCamera();
			camera.transform.position = new Vector3(0f, 2.5f, -4f);
			camera.transform.rotation = Quaternion.Euler(12f, 0f, 0f);
			camera.gameObject.AddComponent<MainMenuCamera>();

			// The rider's builder and the gear it dresses the rider in.
			CharacterPrefabs.CreateCharBuilder();
			new GameObject("AccessoryManager").AddComponent<AccessoryManager>();
			MainMenuWorld.Build(camera);

			// Singletons the menu scripts look for in the scene (the game mode and the missions for the
			// missions screen); the missions before the level, which counts their stars.
			new GameObject("GameModeManager").AddComponent<GameModeManager>();
			InGameMissions.Build();
			LevelUpManager levelUp = new GameObject("LevelUpManager").AddComponent<LevelUpManager>();
			LevelAchievements.Set(levelUp);
			new GameObject("RewardsManager").AddComponent<RewardsManager>().LevelUpRewards = LevelUpRewards.List();

			// Music and sounds: the SoundManager plays from the enabled sound list.
			new GameObject("MainMenuMusicMgr").AddComponent<MainMenuMusicMgr>();
			SceneParts.Sounds<SoundListMenu>(typeof(SndIdMenu));

			GUI3DManager manager = SceneParts.GuiManager("Start");
			GameObject root = manager.gameObject;
			root.AddComponent<MainMenuTransitions>();
			root.AddComponent<MoreGamesTransitions>();
			Camera guiCamera = SceneParts.GuiCamera(root.transform);
			MainMenuPanels.Build(root.transform, guiCamera);
			MainMenuPopups.Build(root.transform, guiCamera);

			// Start -> (LoginSocial) -> Incentives -> MainMenu.
			new GameObject("SocialChecker").AddComponent<SocialChecker>();
			new GameObject("MainMenuIncentives").AddComponent<MainMenuIncentives>();
			new GameObject("FinishedMobsManager").AddComponent<FinishedMobsManager>();
			GameObject quit = new GameObject("MainMenuQuit");
			quit.AddComponent<MainMenuQuit>();
			quit.AddComponent<ExitGame>();
		}
	}
}
