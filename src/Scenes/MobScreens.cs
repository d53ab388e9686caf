/*
 * The mob event's screens: the main menu's Mob panel (MobGUI: the running mob's title, progress,
 * reward and time left, Take Challenge), the menu's popups for when the next mob comes, that none
 * is available, the sign-in question and the finished mob's prize, and the run's popups after a
 * qualifying mob run (play again, or completed with the time the mob has left).
 */
using UnityEngine;
using Result = GUI3DPopupManager.PopupResult;

namespace Scenes
{
	public static class MobScreens
	{
		/// <summary>The main menu's Mob panel.</summary>
		public static void MainMenuPanel(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "Mob", camera).transform;
			MobGUI gui = panel.gameObject.AddComponent<MobGUI>();
			gui.MobTitle = SceneParts.Text(panel, "MobTitle", string.Empty, new Vector3(0f, 330f, 0f));
			gui.MobSubtitle = SceneParts.Text(panel, "MobSubtitle", string.Empty, new Vector3(0f, 280f, 0f));
			gui.MobIcon = InGameHud.Obj(panel, "MobIcon", -300f, 150f, 120f, 120f);
			gui.TimeLeft = SceneParts.Text(panel, "TimeLeft", string.Empty, new Vector3(0f, 220f, 0f));
			gui.ProgressText = SceneParts.Text(panel, "Progress", string.Empty, new Vector3(0f, 160f, 0f));
			gui.ProgressBar = InGameHud.Bar(panel, "ProgressBar", 0f, 120f, 400f);
			gui.AlreadyQualifiedText = SceneParts.Text(panel, "AlreadyQualified", "Qualified!", new Vector3(0f, 70f, 0f));
			gui.NoQualifiedText = SceneParts.Text(panel, "NotQualified", "Not qualified yet", new Vector3(0f, 70f, 0f));
			gui.AlreadyQualifiedIconTransition = InGameHud.Transition<GUI3DTransition>(InGameHud.Obj(panel, "QualifiedIcon", 300f, 70f, 64f, 64f).gameObject);
			gui.mobReward = Reward(panel, -100f);
			gui.BackButton = SceneParts.Button(panel, "Back", "Back", -400f, -320f);
			gui.TakeChallengeButton = SceneParts.Button(panel, "TakeChallenge", null, 400f, -320f);
		}

		/// <summary>The main menu's mob and sign-in popups, under the popups' panel.</summary>
		public static void MainMenuPopups(Transform popups)
		{
			GUI3DPopup nextMob = SceneParts.Popup(popups, "NextMobIn", "Next mob in", string.Empty);
			nextMob.gameObject.AddComponent<NextMobInPopup>().TimeLeft = SceneParts.Text(nextMob.transform, "TimeLeft", string.Empty, new Vector3(0f, -20f, -1f));
			SceneParts.PopupButton(nextMob, "OK", Result.OK, 0f);

			GUI3DPopup noMob = SceneParts.Popup(popups, "NoMobAvailable", "No mob", "No mob available right now.");
			SceneParts.PopupButton(noMob, "OK", Result.OK, 0f);

			GUI3DPopup login = SceneParts.Popup(popups, "SocialLogin", "Sign in", "Sign in to take part?");
			login.gameObject.AddComponent<SocialLoginPopup>();
			SceneParts.PopupButton(login, "Yes", Result.Yes, -150f);
			SceneParts.PopupButton(login, "No", Result.No, 150f);

			GUI3DPopup finished = SceneParts.Popup(popups, "MobFinished", "Mob finished", "Your prize:");
			finished.gameObject.AddComponent<MobFinishedPopup>().mobReward = Reward(finished.transform, -40f);
			SceneParts.PopupButton(finished, "OK", Result.OK, 0f);
		}

		/// <summary>The run's popups after a qualifying mob run (MobResultScreen).</summary>
		public static void InGamePopups(Transform popups)
		{
			GUI3DPopup again = SceneParts.Popup(popups, "MobQualifiedPlayAgain", "Qualified!", "Play again?");
			SceneParts.PopupButton(again, "OK", Result.OK, -150f);
			SceneParts.PopupButton(again, "MainMenu", Result.Cancel, 150f);

			GUI3DPopup completed = SceneParts.Popup(popups, "MobQualifiedCompleted", "Mob completed!", "Your prize comes when the mob ends in:");
			completed.gameObject.AddComponent<MobQualifiedPopup>().TimeLeft = SceneParts.Text(completed.transform, "TimeLeft", string.Empty, new Vector3(0f, -20f, -1f));
			SceneParts.PopupButton(completed, "OK", Result.OK, 0f);
		}

		/// <summary>A RewardGUI with its blank models, text and icon.</summary>
		static RewardGUI Reward(Transform parent, float y)
		{
			GameObject go = SceneParts.Child(parent, "Reward", new Vector3(0f, y, -1f));
			RewardGUI reward = go.AddComponent<RewardGUI>();
			reward.RewardDescription = SceneParts.Text(go.transform, "RewardDescription", string.Empty, new Vector3(0f, -50f, 0f));
			reward.ModelContainer = CharacterPrefabs.Part("Models", go.transform);
			reward.RewardBucks = CharacterPrefabs.MeshPart("Bucks", reward.ModelContainer.transform).gameObject;
			reward.RewardSkullies = CharacterPrefabs.MeshPart("Skullies", reward.ModelContainer.transform).gameObject;
			reward.ShieldMesh = CharacterPrefabs.MeshPart("Shield", reward.ModelContainer.transform).gameObject;
			reward.CloverMesh = CharacterPrefabs.MeshPart("Clover", reward.ModelContainer.transform).gameObject;
			reward.SafetySpringMesh = CharacterPrefabs.MeshPart("SafetySpring", reward.ModelContainer.transform).gameObject;
			reward.ResurrectMesh = CharacterPrefabs.MeshPart("Resurrect", reward.ModelContainer.transform).gameObject;
			reward.ScarfMesh = CharacterPrefabs.MeshPart("Scarf", reward.ModelContainer.transform).gameObject;
			reward.EarlyStartMesh = CharacterPrefabs.MeshPart("EarlyStart", reward.ModelContainer.transform).gameObject;
			reward.ItemIcon = InGameHud.Obj(go.transform, "ItemIcon", 0f, 0f, 96f, 96f);
			return reward;
		}
	}
}
