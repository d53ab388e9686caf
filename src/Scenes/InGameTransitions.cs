/*
 * The InGame scene's GUI graph, as the scene's transition list: the run starts at Hud (the intro
 * goes to IntroHud and back, the tutorial track plays at TutorialHud, a mob run opens with
 * MobDescription); the pause menus, the life
 * lost note, resurrect, mystery box and result screens come from the run (GameLogic,
 * HudVisibilityManager); after the result come the missions and level-up screens, Incentives
 * (where InGameIncentives shows its popups, then goes on with GoNext, or to the shop with GoShop)
 * and TryAgain, which loads the run again or the main menu. InGameResume, on the same object,
 * takes the game out of pause (with the countdown) when a pause menu goes back to Hud.
 */
using UnityEngine;

namespace Scenes
{
	public class InGameTransitions : GUI3DTransitionList
	{
		static readonly string[] RunStates = { "Hud", "NoHud", "LifeLost", "IntroHud", "TutorialHud" };
		static readonly string[] PauseMenus = { "InGameMenu", "MobInGameMenu", "VersusInGameMenu" };

		public override void LoadList(GUI3DTransitionManager m)
		{
			// The run's HUD states.
			m.AddTransition("Hud", "IntroHud", "GoIntroHud", true, true, false);
			m.AddTransition("IntroHud", "Hud", "GoHud", true, true, false);
			m.AddTransition("IntroHud", "TutorialHud", "GoTutorialHud", true, true, false);
			m.AddTransition("Hud", "TutorialHud", "GoTutorialHud", true, true, false);
			m.AddTransition("TutorialHud", "Hud", "GoHud", true, true, false);
			m.AddTransition("TutorialHud", "LifeLost", "GoLifeLost", true, true, false);
			m.AddTransition("TutorialHud", "NoHud", "HideHud", true, true, false);
			m.AddTransition("NoHud", "Hud", "GoHud", true, true, false);
			m.AddTransition("LifeLost", "Hud", "GoHud", true, true, false);
			m.AddTransition("Hud", "LifeLost", "GoLifeLost", true, true, false);
			m.AddTransition("Hud", "NoHud", "HideHud", true, true, false);
			m.AddTransition("LifeLost", "NoHud", "HideHud", true, true, false);
			m.AddTransition("IntroHud", "NoHud", "HideHud", true, true, false);
			m.AddTransition("NoHud", "Hud", "ShowHud", true, true, false);
			m.AddTransition("LifeLost", "Hud", "ShowHud", true, true, false);
			m.AddTransition("Hud", "MobDescription", "GoMobDescription", true, true, false);
			m.AddTransition("MobDescription", "Hud", "GoHud", true, true, false);

			// Pausing, and the end of a run, from any of the run's states.
			foreach (string from in RunStates)
			{
				m.AddTransition(from, "InGameMenu", "GoInGameMenu", true, true, false);
				m.AddTransition(from, "MobInGameMenu", "GoMobInGameMenu", true, true, false);
				m.AddTransition(from, "VersusInGameMenu", "GoVersusInGameMenu", true, true, false);
				m.AddTransition(from, "Resurrect", "GoResurrect", true, true, false);
				m.AddTransition(from, "MysteryBox", "GoMysteryBox", true, true, false);
				m.AddTransition(from, "Result", "GoResult", true, true, false);
				m.AddTransition(from, "MobResult", "GoMobResult", true, true, false);
				m.AddTransition(from, "VersusResult", "GoVersusResult", true, true, false);
				m.AddTransition(from, "VersusTryAgain", "GoVersusTryAgain", true, true, false);
				m.AddTransition(from, "VersusMultiplayerSendMatch", "GoVersusMultiplayerSendMatch", true, true, false);
			}
			foreach (string menu in PauseMenus)
			{
				m.AddTransition(menu, "Hud", "GoHud", true, true, false);
				m.AddLoadSceneTransition(menu, "LoadInGame", true, "InGame", true, true, true);
				m.AddLoadSceneTransition(menu, "LoadMainMenu", true, "MainMenu", true, true, true);
			}

			m.AddTransition("Resurrect", "Hud", "GoHud", true, true, false);
			m.AddTransition("Resurrect", "MysteryBox", "GoMysteryBox", true, true, false);
			m.AddTransition("Resurrect", "Result", "GoResult", true, true, false);
			m.AddTransition("Resurrect", "HardCashShop", "GoHardCashShop", true, true, true);
			m.AddRestoreTransition("HardCashShop", "Back", true, true);

			// After the run.
			m.AddTransition("MysteryBox", "Result", "GoNext", true, true, false);
			m.AddTransition("Result", "MissionComplete", "GoMissionComplete", true, true, false);
			m.AddTransition("Result", "LevelUp", "GoLevelUp", true, true, false);
			m.AddTransition("Result", "Incentives", "GoNext", true, true, false);
			m.AddTransition("MissionComplete", "LevelUp", "GoLevelUp", true, true, false);
			m.AddTransition("MissionComplete", "LevelUnlock", "GoLevelUnlock", true, true, false);
			m.AddTransition("MissionComplete", "Incentives", "GoNext", true, true, false);
			m.AddTransition("LevelUp", "LevelUnlock", "GoLevelUnlock", true, true, false);
			m.AddTransition("LevelUp", "Incentives", "GoNext", true, true, false);
			m.AddTransition("LevelUnlock", "Incentives", "GoNext", true, true, false);
			m.AddTransition("Incentives", "TryAgain", "GoNext", true, true, false);
			m.AddTransition("Incentives", "Shop", "GoShop", true, true, false);
			m.AddTransition("Incentives", "HardCashShop", "GoHardCashShop", true, true, true);
			m.AddTransition("Shop", "Incentives", "Back", true, true, false);
			m.AddTransition("Shop", "HardCashShop", "GoHardCashShop", true, true, true);
			m.AddLoadSceneTransition("Shop", "LoadInGame", true, "InGame", true, true, true);
			m.AddTransition("TryAgain", "Shop", "GoShop", true, true, false);
			m.AddLoadSceneTransition("TryAgain", "LoadInGame", true, "InGame", true, true, true);
			m.AddLoadSceneTransition("TryAgain", "LoadMainMenu", true, "MainMenu", true, true, true);

			// Mob and versus endings.
			m.AddTransition("MobResult", "TryAgain", "GoTryAgain", true, true, false);
			m.AddTransition("MobResult", "Hud", "GoHud", true, true, false);
			m.AddLoadSceneTransition("MobResult", "LoadMainMenu", true, "MainMenu", true, true, true);
			m.AddTransition("VersusResult", "VersusReward", "GoVersusReward", true, true, false);
			m.AddTransition("VersusResult", "VersusTryAgain", "GoTryAgain", true, true, false);
			m.AddTransition("VersusResult", "VersusMultiplayerSendMatch", "GoVersusMultiplayerSendMatch", true, true, false);
			m.AddLoadSceneTransition("VersusResult", "LoadMainMenu", true, "MainMenu", true, true, true);
			m.AddTransition("VersusReward", "VersusTryAgain", "GoPlayNext", true, true, false);
			m.AddTransition("VersusMultiplayerSendMatch", "VersusTryAgain", "GoVersusTryAgain", true, true, false);
			m.AddLoadSceneTransition("VersusMultiplayerSendMatch", "LoadMainMenu", true, "MainMenu", true, true, true);
			m.AddLoadSceneTransition("VersusTryAgain", "LoadInGame", true, "InGame", true, true, true);
			m.AddLoadSceneTransition("VersusTryAgain", "LoadMainMenu", true, "MainMenu", true, true, true);
		}
	}

	/// <summary>Resumes the paused game with the countdown when a pause menu goes back to the HUD, at once after the mob's description.</summary>
	public class InGameResume : MonoBehaviour
	{
		GUI3DTransitionManager manager;
		string lastState = string.Empty;

		void OnEnable()
		{
			manager = GetComponent<GUI3DTransitionManager>();
			if (manager != null)
			{
				manager.OnChangeState += OnChangeState;
			}
		}

		void OnDisable()
		{
			if (manager != null)
			{
				manager.OnChangeState -= OnChangeState;
			}
		}

		void OnChangeState(string state)
		{
			// the mob's description, shown paused before the run, lets the run start at once
			if (state == "Hud" && PauseManager.Pause && lastState == "MobDescription")
			{
				MonoBehaviorSingleton<PauseManager>.Instance.SetPause(false);
			}
			else if (state == "Hud" && PauseManager.Pause && System.Array.IndexOf(new[] { "InGameMenu", "MobInGameMenu", "VersusInGameMenu" }, lastState) >= 0)
			{
				MonoBehaviorSingleton<PauseManager>.Instance.ResumeWithCountDown();
			}
			lastState = state;
		}
	}
}
