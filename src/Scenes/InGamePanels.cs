/*
 * The menus of the InGame scene, one GUI3D panel per state of InGameTransitions: the pause menu
 * (InGameMenu, and the mob one with the mob's challenge, and the versus one), Resurrect, MysteryBox, Result, MissionComplete
 * (with the level-up screen's missions and stars), LevelUp (and its bonus), LevelUnlock, Incentives
 * (the state where InGameIncentives runs), TryAgain (with the missions' tags), the mob description and result, the versus result (with its places),
 * reward and match screens, the Shop (the main menu's, MainMenuPanels.Shop) and the HardCashShop (only the way back here).
 * The popups are in one side panel, Popups: InfoPopup, Processing, OfferWallReward,
 * NotEnoughForResurrect, Error, TaggedMission and the shop's (MainMenuPopups.Shop).
 */
using UnityEngine;
using Result = GUI3DPopupManager.PopupResult;

namespace Scenes
{
	public static class InGamePanels
	{
		public static void Build(Transform root, Camera camera)
		{
			PauseMenu(root, camera, "InGameMenu");
			PauseMenu(root, camera, "MobInGameMenu");
			PauseMenu(root, camera, "VersusInGameMenu");
			Resurrect(root, camera);
			MysteryBoxPanel(root, camera);
			ResultPanel(root, camera);
			LevelUp(root, camera, "MissionComplete");
			LevelUp(root, camera, "LevelUp");
			LevelUnlock(root, camera);
			SceneParts.Panel(root, "Incentives", camera);
			TryAgain(root, camera, "TryAgain");
			TryAgain(root, camera, "VersusTryAgain");
			Mob(root, camera);
			Versus(root, camera);
			MainMenuPanels.Shop(root, camera);
			BackOnly(root, camera, "HardCashShop");
			Popups(root, camera);
		}

		static Transform BackOnly(Transform root, Camera camera, string name)
		{
			Transform panel = SceneParts.Panel(root, name, camera).transform;
			SceneParts.Text(panel, "Title", name, new Vector3(0f, 330f, 0f));
			SceneParts.Button(panel, "Back", "Back", -400f, -320f);
			return panel;
		}

		/// <summary>The pause menu: back to the run (with the countdown), restart, main menu.</summary>
		static void PauseMenu(Transform root, Camera camera, string name)
		{
			Transform panel = SceneParts.Panel(root, name, camera).transform;
			SceneParts.Text(panel, "Title", "Paused", new Vector3(0f, 300f, 0f));
			SceneParts.Button(panel, "Resume", "GoHud", 0f, 100f);
			SceneParts.Button(panel, "Restart", "LoadInGame", 0f, 0f);
			SceneParts.Button(panel, "MainMenu", "LoadMainMenu", 0f, -100f);
			// The active missions while paused.
			for (int i = 0; i < 3; i++)
			{
				LoadingParts.Mission<MissionActiveGUI>(panel, "Mission" + (i + 1), new Vector3(0f, -180f - i * 60f, 0f)).activeMissionIndex = i;
			}
			if (name == "MobInGameMenu")
			{
				// The mob's challenge and its progress.
				MobMissionInGameGUI mob = LoadingParts.Mission<MobMissionInGameGUI>(panel, "MobMission", new Vector3(0f, 220f, 0f));
				mob.transition = InGameHud.Transition<GUI3DSlideTransition>(mob.gameObject);
			}
		}

		/// <summary>The resurrect offer: pay to go on, or tap to give up; the timer bar.</summary>
		static void Resurrect(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "Resurrect", camera).transform;
			ResurrectGUI r = panel.gameObject.AddComponent<ResurrectGUI>();
			SceneParts.Text(panel, "Title", "Resurrect?", new Vector3(0f, 250f, 0f));
			r.Button = SceneParts.Button(panel, "ResurrectButton", null, 0f, 50f);
			r.ResurrectCost = SceneParts.Text(panel, "ResurrectCost", string.Empty, new Vector3(0f, -10f, -1f));
			r.TimeBar = InGameHud.Bar(panel, "TimeBar", 0f, -80f, 400f);
			r.ClickToContinue = SceneParts.Button(panel, "Continue", null, 0f, -250f);
			r.ClickToContinue.ObjectSize = new Vector2(GUI3D.DefaultReferenceWidth, 120f);

			ResurrectAnimation a = SceneParts.Child(panel, "ResurrectAnimation", new Vector3(0f, 150f, 0f)).AddComponent<ResurrectAnimation>();
			a.animationTransform = CharacterPrefabs.Part("Angel", a.transform).transform;
			a.animationCamera = camera;
		}

		static void MysteryBoxPanel(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "MysteryBox", camera).transform;
			GameObject go = SceneParts.Child(panel, "Box", Vector3.zero);
			go.AddComponent<RotateGUI>();
			MysteryBox box = go.AddComponent<MysteryBox>();
			box.StartTransition = InGameHud.Transition<GUI3DSlideBounceTransition>(go);
			box.Transition = InGameHud.Transition<GUI3DSlideTransition>(SceneParts.Child(go.transform, "Slide", Vector3.zero));
			box.BoxParts = new MysteryBoxPart[]
			{
				CharacterPrefabs.MeshPart("Lid", go.transform).gameObject.AddComponent<MysteryBoxPart>(),
				CharacterPrefabs.MeshPart("Base", go.transform).gameObject.AddComponent<MysteryBoxPart>()
			};
			box.fireworks = CharacterPrefabs.Particles("Fireworks", go.transform);
			GameObject item = CharacterPrefabs.Part("Item", go.transform);
			box.ObjectTransition = InGameHud.Transition<GUI3DPopFrontTransition>(item);
			box.NameText = SceneParts.Text(panel, "RewardName", string.Empty, new Vector3(0f, -200f, 0f));
			box.NameTransition = InGameHud.Transition<GUI3DPopFrontTransition>(box.NameText.gameObject);
			GameObject reward = SceneParts.Child(panel, "Reward", new Vector3(0f, -100f, 0f));
			box.RewardTransition = InGameHud.Transition<GUI3DPopFrontTransition>(reward);
			box.TapToContinue = SceneParts.Text(panel, "TapToContinue", "Tap to continue", new Vector3(0f, -300f, 0f));

			// One model per reward the box can give.
			RewardsManager.RewardType[] types =
			{
				RewardsManager.RewardType.Skullies, RewardsManager.RewardType.Bucks, RewardsManager.RewardType.ExtraLife,
				RewardsManager.RewardType.Shield, RewardsManager.RewardType.SafetySpring, RewardsManager.RewardType.Clover,
				RewardsManager.RewardType.ShopItem
			};
			box.Items = new MysteryBox.Reward[types.Length];
			for (int i = 0; i < types.Length; i++)
			{
				box.Items[i] = new MysteryBox.Reward();
				box.Items[i].Type = types[i];
				box.Items[i].Item = CharacterPrefabs.MeshPart(types[i].ToString(), item.transform).gameObject;
			}
		}

		/// <summary>The run's result: counters of meters, skullies and bucks, the score, the highscore hint.</summary>
		static void ResultPanel(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "Result", camera).transform;
			panel.gameObject.AddComponent<ResultScreen>();
			SceneParts.Text(panel, "Title", "Result", new Vector3(0f, 330f, 0f));
			// MetersCounter counts up to the run's score, which ResultHighscoreHint compares with the highscore.
			ValueCounterGUI score = InGameHud.Counter(panel, "ResultMeters", 0f, 150f);
			score.gameObject.AddComponent<MetersCounter>();
			InGameHud.Counter(panel, "ResultSkullies", 0f, 80f).gameObject.AddComponent<SkulliesCounter>();
			InGameHud.Counter(panel, "ResultBucks", 0f, 10f).gameObject.AddComponent<BucksCounter>();
			InGameHud.Counter(panel, "TotalSkullies", 300f, 80f).gameObject.AddComponent<TotalSkulliesCounter>();
			InGameHud.Counter(panel, "TotalBucks", 300f, 10f).gameObject.AddComponent<TotalBucksCounter>();
			ResultHighscoreHint hint = score.gameObject.AddComponent<ResultHighscoreHint>();
			hint.scoreCounter = score;
			GUI3DText hintText = SceneParts.Text(panel, "NewHighscore", "New highscore!", new Vector3(0f, -130f, 0f));
			hint.hintTransition = InGameHud.Transition<GUI3DPopFrontTransition>(hintText.gameObject);
			SceneParts.Text(panel, "TapToContinue", "Tap to continue", new Vector3(0f, -300f, 0f));
		}

		/// <summary>
		/// The level-up screen (on MissionComplete and LevelUp): the three active missions with
		/// their check marks, the star that flies from a mission to the level bar, and one level
		/// bar for each number of stars a level may take.
		/// </summary>
		static void LevelUp(Transform root, Camera camera, string name)
		{
			Transform panel = SceneParts.Panel(root, name, camera).transform;
			SceneParts.Text(panel, "Title", name == "LevelUp" ? "Level up!" : "Missions", new Vector3(0f, 330f, 0f));
			LevelUpGUI l = panel.gameObject.AddComponent<LevelUpGUI>();
			if (name == "LevelUp")
			{
				LevelUpRewards.Bonus(panel);
			}
			l.MissionIcon = new Transform[3];
			l.CheckMark = new GUI3DTransition[3];
			l.MissionTransition = new GUI3DTransition[3];
			l.ActiveMissions = new MissionActiveGUI[3];
			for (int i = 0; i < 3; i++)
			{
				MissionActiveGUI m = LoadingParts.Mission<MissionActiveGUI>(panel, "Mission" + (i + 1), new Vector3(0f, 180f - i * 110f, 0f));
				m.activeMissionIndex = i;
				l.ActiveMissions[i] = m;
				l.MissionIcon[i] = m.Icon.transform;
				l.MissionTransition[i] = InGameHud.Transition<GUI3DSlideTransition>(m.gameObject);
				l.CheckMark[i] = InGameHud.Transition<GUI3DPopFrontTransition>(InGameHud.Obj(m.transform, "CheckMark", 350f, 0f, 48f, 48f).gameObject);
			}
			l.MovingStarTransition = InGameHud.Transition<MovingStar>(InGameHud.Obj(panel, "MovingStar", 0f, 0f, 48f, 48f).gameObject);

			int[] starCounts = { 1, 2, 3, 4, 5, 6 };
			l.LevelBars = new LevelUpGUI.LevelBar[starCounts.Length];
			for (int b = 0; b < starCounts.Length; b++)
			{
				int n = starCounts[b];
				GameObject barGo = SceneParts.Child(panel, "LevelBar" + n, new Vector3(0f, -220f, 0f));
				LevelUpGUI.LevelBar bar = new LevelUpGUI.LevelBar();
				bar.LevelBarPanel = InGameHud.Transition<GUI3DSlideTransition>(barGo);
				bar.Stars = new GUI3DObject[n];
				bar.DisabledStars = new GUI3DObject[n];
				bar.StarsParticles = new ParticleSystem[n];
				for (int s = 0; s < n; s++)
				{
					float x = (s - (n - 1) * 0.5f) * 70f;
					bar.DisabledStars[s] = InGameHud.Obj(barGo.transform, "DisabledStar" + (s + 1), x, 0f, 56f, 56f);
					bar.Stars[s] = InGameHud.Obj(barGo.transform, "Star" + (s + 1), x, 0f, 56f, 56f);
					bar.StarsParticles[s] = CharacterPrefabs.Particles("StarParticles", bar.Stars[s].transform);
				}
				bar.LevelUpParticles = CharacterPrefabs.Particles("LevelUpParticles", barGo.transform);
				GameObject levelText = SceneParts.Child(barGo.transform, "LevelText", new Vector3(-300f, 0f, 0f));
				bar.LevelTextPanel = InGameHud.Transition<GUI3DPopFrontTransition>(levelText);
				bar.Level = SceneParts.Text(levelText.transform, "Level", string.Empty, Vector3.zero);
				bar.LevelNumTransition = InGameHud.Transition<GUI3DPopFrontTransition>(bar.Level.gameObject);
				barGo.SetActive(false);
				l.LevelBars[b] = bar;
			}
			GUI3DText tap = SceneParts.Text(panel, "TapToContinue", "Tap to continue", new Vector3(0f, -320f, 0f));
			l.TapToContinueTransition = InGameHud.Transition<GUI3DPopFrontTransition>(tap.gameObject);
		}

		/// <summary>The note of a new difficulty level unlocked by the run's distance.</summary>
		static void LevelUnlock(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "LevelUnlock", camera).transform;
			SceneParts.Text(panel, "Title", "New level unlocked!", new Vector3(0f, 330f, 0f));
			LevelUnlockGUI u = panel.gameObject.AddComponent<LevelUnlockGUI>();
			GameObject marker = InGameHud.Obj(panel, "Marker", 0f, 100f, 64f, 64f).gameObject;
			u.MarkerPopupTransition = InGameHud.Transition<GUI3DPopFrontTransition>(marker);
			u.MarkerMoveTransition = InGameHud.Transition<MarkerMoveTransition>(SceneParts.Child(panel, "MarkerMove", Vector3.zero));
			u.DiffObjects = new GUI3DObject[4];
			u.DiffPos = new Vector3[4];
			u.Particles = new ParticleSystem[4];
			string[] names = { "Easy", "Normal", "Hard", "Nightmare" };
			for (int i = 0; i < 4; i++)
			{
				u.DiffPos[i] = new Vector3(-300f + i * 200f, 0f, 0f);
				u.DiffObjects[i] = InGameHud.Obj(panel, names[i], u.DiffPos[i].x, 0f, 96f, 96f);
				u.Particles[i] = CharacterPrefabs.Particles("Particles", u.DiffObjects[i].transform);
			}
			u.Meters = SceneParts.Text(panel, "Meters", string.Empty, new Vector3(0f, -150f, 0f));
			// A tap, once the marker had its time, goes on.
			WaitAndGoBackGUI next = panel.gameObject.AddComponent<WaitAndGoBackGUI>();
			next.ForceBackTransition = true;
			next.BackTransition = "GoNext";
			SceneParts.Text(panel, "TapToContinue", "Tap to continue", new Vector3(0f, -300f, 0f));
		}

		/// <summary>The end of the run: play again or go to the main menu.</summary>
		static void TryAgain(Transform root, Camera camera, string name)
		{
			Transform panel = SceneParts.Panel(root, name, camera).transform;
			SceneParts.Text(panel, "Title", "Game over", new Vector3(0f, 330f, 0f));
			SceneParts.Button(panel, "PlayAgain", "LoadInGame", 0f, 0f);
			SceneParts.Button(panel, "MainMenu", "LoadMainMenu", 0f, -120f);
			// The active missions, whose tags lead to the shop (MissionTagPopup).
			for (int i = 0; i < 3 && name == "TryAgain"; i++)
			{
				MissionActiveGUI m = LoadingParts.Mission<MissionActiveGUI>(panel, "Mission" + (i + 1), new Vector3(0f, -200f - i * 60f, 0f));
				m.activeMissionIndex = i;
				m.taggedMissionIcon = MainMenuPanels.TagButton(m.transform, "Tag" + (i + 1), i);
			}
		}

		static void Mob(Transform root, Camera camera)
		{
			Transform description = SceneParts.Panel(root, "MobDescription", camera).transform;
			MobDescriptionGUI d = description.gameObject.AddComponent<MobDescriptionGUI>();
			d.MobTitle = SceneParts.Text(description, "MobTitle", string.Empty, new Vector3(0f, 250f, 0f));
			d.MobDescription = SceneParts.Text(description, "MobDescription", string.Empty, new Vector3(0f, 100f, 0f));
			SceneParts.Button(description, "Go", "GoHud", 0f, -250f);

			Transform result = SceneParts.Panel(root, "MobResult", camera).transform;
			MobResultScreen r = result.gameObject.AddComponent<MobResultScreen>();
			r.mobWonText = SceneParts.Text(result, "MobWon", "You made it!", new Vector3(0f, 150f, 0f));
			r.mobLostText = SceneParts.Text(result, "MobLost", "Not this time", new Vector3(0f, 150f, 0f));
		}

		static void Versus(Transform root, Camera camera)
		{
			Transform result = SceneParts.Panel(root, "VersusResult", camera).transform;
			result.gameObject.AddComponent<VersusResultScreen>().title = SceneParts.Text(result, "Title", string.Empty, new Vector3(0f, 330f, 0f));
			// One row per place, the player's and the ghosts' (three at most, as VersusPositionsGUI marks them):
			// the place, the racer's head and time; a row past the race's places hides its container.
			for (int i = 0; i < 4; i++)
			{
				VersusResultPosition place = SceneParts.Child(result, "Place" + (i + 1), new Vector3(0f, 180f - i * 110f, 0f)).AddComponent<VersusResultPosition>();
				place.positionIndex = i;
				place.container = SceneParts.Child(place.transform, "Container", Vector3.zero);
				SceneParts.Text(place.container.transform, "Place", (i + 1).ToString(), new Vector3(-250f, 0f, 0f));
				place.headContainer = SceneParts.Child(place.container.transform, "Head", new Vector3(-120f, 0f, -1f)).transform;
				place.time = SceneParts.Text(place.container.transform, "Time", string.Empty, new Vector3(100f, 0f, 0f));
			}

			Transform reward = SceneParts.Panel(root, "VersusReward", camera).transform;
			VersusReward vr = reward.gameObject.AddComponent<VersusReward>();
			GameObject rewardGo = SceneParts.Child(reward, "Reward", Vector3.zero);
			RewardGUI rg = rewardGo.AddComponent<RewardGUI>();
			rg.RewardDescription = SceneParts.Text(rewardGo.transform, "RewardDescription", string.Empty, new Vector3(0f, -150f, 0f));
			rg.ModelContainer = CharacterPrefabs.Part("Models", rewardGo.transform);
			rg.RewardBucks = CharacterPrefabs.MeshPart("Bucks", rg.ModelContainer.transform).gameObject;
			rg.RewardSkullies = CharacterPrefabs.MeshPart("Skullies", rg.ModelContainer.transform).gameObject;
			rg.ShieldMesh = CharacterPrefabs.MeshPart("Shield", rg.ModelContainer.transform).gameObject;
			rg.CloverMesh = CharacterPrefabs.MeshPart("Clover", rg.ModelContainer.transform).gameObject;
			rg.SafetySpringMesh = CharacterPrefabs.MeshPart("SafetySpring", rg.ModelContainer.transform).gameObject;
			rg.ResurrectMesh = CharacterPrefabs.MeshPart("Resurrect", rg.ModelContainer.transform).gameObject;
			rg.ScarfMesh = CharacterPrefabs.MeshPart("Scarf", rg.ModelContainer.transform).gameObject;
			rg.EarlyStartMesh = CharacterPrefabs.MeshPart("EarlyStart", rg.ModelContainer.transform).gameObject;
			rg.ItemIcon = InGameHud.Obj(rewardGo.transform, "ItemIcon", 0f, 0f, 128f, 128f);
			vr.reward = rg;

			Transform send = SceneParts.Panel(root, "VersusMultiplayerSendMatch", camera).transform;
			VersusMultiplayerSendMatchGUI s = send.gameObject.AddComponent<VersusMultiplayerSendMatchGUI>();
			s.timeText = SceneParts.Text(send, "Time", string.Empty, new Vector3(0f, 150f, 0f));
			s.friendImage = InGameHud.Obj(send, "FriendImage", -200f, 0f, 96f, 96f);
			s.noFriendImage = InGameHud.Obj(send, "NoFriendImage", -200f, 0f, 96f, 96f);
			s.buttonYes = SceneParts.Button(send, "Yes", null, -150f, -200f);
			s.buttonNo = SceneParts.Button(send, "No", null, 150f, -200f);
		}

		/// <summary>The popups of the run, in one side panel GUI3DPopupManager activates.</summary>
		static void Popups(Transform root, Camera camera)
		{
			GUI3D panel = SceneParts.Panel(root, "Popups", camera);
			panel.gameObject.AddComponent<GUI3DTransition>().ExecOutro = false;
			Transform popups = panel.transform;

			// The incentives' notes: OK closes, Go follows the incentive (to the shop).
			GUI3DPopup info = SceneParts.Popup(popups, "InfoPopup", string.Empty, string.Empty);
			info.gameObject.AddComponent<InfoPopup>();
			info.Icon = InGameHud.Obj(info.transform, "Icon", 0f, -40f, 96f, 96f);
			SceneParts.PopupButton(info, "OK", Result.OK, -150f);
			SceneParts.PopupButton(info, "Go", Result.Success, 150f);

			GUI3DPopup processing = SceneParts.Popup(popups, "Processing", "Processing...", string.Empty);
			processing.Icon = InGameHud.Obj(processing.transform, "Icon", 0f, -60f, 64f, 64f);

			GUI3DPopup offerWall = SceneParts.Popup(popups, "OfferWallReward", "Reward", string.Empty);
			offerWall.gameObject.AddComponent<OfferWallReward>().Reward = SceneParts.Text(offerWall.transform, "Reward", string.Empty, new Vector3(0f, -20f, -1f));
			SceneParts.PopupButton(offerWall, "OK", Result.OK, 0f);

			// Too few bucks to resurrect: Yes buys a pack of bucks, No goes back to the offer.
			GUI3DPopup notEnough = SceneParts.Popup(popups, "NotEnoughForResurrect", "Not enough bucks", string.Empty);
			SceneParts.PopupButton(notEnough, "Yes", Result.Yes, -150f);
			SceneParts.PopupButton(notEnough, "No", Result.No, 150f);

			GUI3DPopup error = SceneParts.Popup(popups, "Error", "Error", string.Empty);
			SceneParts.PopupButton(error, "OK", Result.OK, 0f);

			MainMenuPanels.TaggedMissionPopup(popups);
			MainMenuPopups.Shop(popups);
			// The reaper's first close call (ReaperManager): the run waits, paused, until OK.
			GUI3DPopup grimmy = SceneParts.Popup(popups, "GrimmyRush", "Run faster", "Sprint to gain distance on the reaper.");
			SceneParts.PopupButton(grimmy, "OK", Result.OK, 0f);
			MobScreens.InGamePopups(popups);
		}
	}
}
