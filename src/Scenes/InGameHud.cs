/*
 * The HUD panels of the InGame scene: Hud (score, meters, skullies, lives, adrenaline meter with
 * its bonus multiplier and notifications, consumables, the pause button, the power-up, fuel and
 * nitro indicators, the in-game mission note and the mob's, the button reminder, the highscore note
 * and the score to beat (FriendHighscoreNote),
 * the early start offer, the resume countdown, the mob time, the treasure cave's coins and the
 * versus semaphore and positions), TutorialHud (the tutorial's button hints, progress and reaper lesson, the skip
 * button), IntroHud (the intro's skip button and the names) and LifeLost (the lives left after a
 * death).
 */
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// Builds the in-game scene's GUI3D panels under one root, all bound to the same camera. Build
	/// makes the Hud, IntroHud and LifeLost panels and adds an empty NoHud panel. Hud fills its
	/// panel and hands parts to Adrenaline, Highscore and FriendHighscoreNote.Build, while Tutorial
	/// also creates the TutorialHud panel and puts the button reminder on the HUD. The helpers each
	/// create a positioned child through SceneParts.Child and add one component. Transition turns
	/// off StartOnEnable, so every transition made through it waits for a script to start it. Each
	/// GUI script's fields are then set to the children built beside it.
	/// </summary>
	public static class InGameHud
	{
		/// <summary>
		/// Panels are created in call order, with TutorialHud made partway through Hud, so the
		/// root's panels come out as Hud, TutorialHud, IntroHud, LifeLost, NoHud.
		/// </summary>
		public static void Build(Transform root, Camera camera)
		{
			Hud(root, camera);
			IntroHud(root, camera);
			LifeLost(root, camera);
			// NoHud gets nothing added here; it is only an empty panel on the same camera.
			SceneParts.Panel(root, "NoHud", camera);
		}

		#region helpers

		/// <summary>A blank GUI3D object of the given size.</summary>
		internal static GUI3DObject Obj(Transform parent, string name, float x, float y, float w, float h)
		{
			// x and y are local to the parent and z is always 0. For example, Obj(lives, "Life2",
			// 50, 0, 44, 44) gives a 44 by 44 object 50 units right of its parent.
			GUI3DObject o = SceneParts.Child(parent, name, new Vector3(x, y, 0f)).AddComponent<GUI3DObject>();
			o.ObjectSize = new Vector2(w, h);
			return o;
		}

		/// <summary>A transition that waits to be started by its script.</summary>
		internal static T Transition<T>(GameObject go) where T : GUI3DTransition
		{
			T t = go.AddComponent<T>();
			// With StartOnEnable off, enabling the object does not play the transition. Where a
			// caller throws away the returned reference, the transition stays on the object only
			// as a component.
			t.StartOnEnable = false;
			return t;
		}

		internal static GUI3DProgressBar Bar(Transform parent, string name, float x, float y, float w)
		{
			GUI3DProgressBar bar = SceneParts.Child(parent, name, new Vector3(x, y, 0f)).AddComponent<GUI3DProgressBar>();
			// Only the width varies; every bar is 20 high, so Bar(..., 300) gives a 300 by 20 bar.
			bar.ObjectSize = new Vector2(w, 20f);
			return bar;
		}

		/// <summary>A text with a ValueCounterGUI counting up to its value.</summary>
		internal static ValueCounterGUI Counter(Transform parent, string name, float x, float y)
		{
			// The text starts at "0" before the counter changes it.
			GUI3DText text = SceneParts.Text(parent, name, "0", new Vector3(x, y, 0f));
			return text.gameObject.AddComponent<ValueCounterGUI>();
		}

		/// <summary>
		/// The same shape as the bonus multiplier in Adrenaline: a pop and a slide transition on
		/// one object, plus an empty text one unit along -z from it.
		/// </summary>
		static BonusNotificationGUI Notification(Transform parent, string name, float x, float y)
		{
			GameObject go = SceneParts.Child(parent, name, new Vector3(x, y, 0f));
			BonusNotificationGUI n = go.AddComponent<BonusNotificationGUI>();
			n.PopTransition = Transition<GUI3DPopFrontTransition>(go);
			n.SlideTransition = Transition<GUI3DSlideTransition>(go);
			n.BonusText = SceneParts.Text(go.transform, "Text", string.Empty, Vector3.back);
			return n;
		}

		#endregion

		/// <summary>
		/// The right column steps down by 50 from y 340: score 340, meters 290, skullies 240, coins
		/// 190.
		/// </summary>
		static void Hud(Transform root, Camera camera)
		{
			Transform hud = SceneParts.Panel(root, "Hud", camera).transform;

			GameObject score = SceneParts.Child(hud, "Score", new Vector3(380f, 340f, 0f));
			ScoreGUI scoreGui = score.AddComponent<ScoreGUI>();
			// The slide transition is not stored on ScoreGUI; it only sits on the Score object.
			Transition<GUI3DSlideTransition>(score);
			scoreGui.ScoreText = SceneParts.Text(score.transform, "ScoreText", "0", Vector3.zero);
			scoreGui.ScoreHint = SceneParts.Text(score.transform, "ScoreHint", string.Empty, new Vector3(0f, -40f, 0f));
			// The hint sits 40 below the score and pops in on its own transition.
			Transition<GUI3DPopFrontTransition>(scoreGui.ScoreHint.gameObject);

			SceneParts.Text(hud, "Meters", "0", new Vector3(380f, 290f, 0f)).gameObject.AddComponent<MetersGUI>();
			SceneParts.Text(hud, "Skullies", "0", new Vector3(380f, 240f, 0f)).gameObject.AddComponent<SkullyMultiplierGUI>();
			GameObject coins = SceneParts.Child(hud, "Coins", new Vector3(380f, 190f, 0f));
			CoinsCountGUI coinsGui = coins.AddComponent<CoinsCountGUI>();
			// The coins block uses the base GUI3DTransition type, not a slide or pop.
			coinsGui.CoinsGuiTransition = Transition<GUI3DTransition>(coins);
			coinsGui.TotalCoinsText = SceneParts.Text(coins.transform, "TotalCoins", "0", Vector3.zero);
			// The collected count sits 80 left of the total and stays empty until it is set.
			coinsGui.CollectedCoinsText = SceneParts.Text(coins.transform, "CollectedCoins", string.Empty, new Vector3(-80f, 0f, 0f));
			coinsGui.CollectedCoinsTransition = Transition<GUI3DPopFrontTransition>(coinsGui.CollectedCoinsText.gameObject);
			// CollectedCoinsGUI goes on the same object whose text and transition CoinsCountGUI
			// already holds.
			coinsGui.CollectedCoinsText.gameObject.AddComponent<CollectedCoinsGUI>();

			LivesGUI lives = SceneParts.Child(hud, "Lives", new Vector3(-400f, 340f, 0f)).AddComponent<LivesGUI>();
			// Three slots are built, at x 0, 50 and 100 from (-400, 340); at 44 wide that leaves a
			// 6-unit gap between them.
			lives.Lives = new GUI3DObject[3];
			for (int i = 0; i < lives.Lives.Length; i++)
			{
				lives.Lives[i] = Obj(lives.transform, "Life" + (i + 1), i * 50f, 0f, 44f, 44f);
			}

			Adrenaline(hud);

			// The rider's head beside the lives, built by AvatarHeadGUI under its parent.
			GameObject portrait = SceneParts.Child(hud, "AvatarPortrait", new Vector3(-460f, 280f, 0f));
			SceneParts.Child(portrait.transform, "AvatarHead", Vector3.zero).AddComponent<AvatarHeadGUI>();

			GameObject consumables = SceneParts.Child(hud, "Consumables", new Vector3(-400f, 250f, 0f));
			ConsumablesGUI c = consumables.AddComponent<ConsumablesGUI>();
			c.ConsumablesTransition = Transition<GUI3DSlideTransition>(consumables);
			// The four consumables step down by 55 (0, -55, -110, -165), leaving 7 units between
			// the 48-high icons.
			c.ExtraLife = Obj(consumables.transform, "ExtraLife", 0f, 0f, 48f, 48f);
			c.Shields = Obj(consumables.transform, "Shields", 0f, -55f, 48f, 48f);
			c.Clovers = Obj(consumables.transform, "Clovers", 0f, -110f, 48f, 48f);
			c.SafetySpring = Obj(consumables.transform, "SafetySpring", 0f, -165f, 48f, 48f);

			// A null label gives a button with no text; PauseButton goes on the button's own
			// object.
			SceneParts.Button(hud, "Pause", null, 460f, -330f).gameObject.AddComponent<PauseButton>();

			// The power-up note is a popup the power-ups show through the popup manager.
			GUI3DPopup powerUp = SceneParts.Popup(hud, "PowerUp", string.Empty, string.Empty);
			// The popup's two strings start empty, and its 96 by 96 icon is handed to PowerUpGUI
			// as GuiObject.
			powerUp.gameObject.AddComponent<PowerUpGUI>().GuiObject = Obj(powerUp.transform, "Icon", 0f, 0f, 96f, 96f);

			GameObject fuel = SceneParts.Child(hud, "Fuel", new Vector3(-430f, 0f, 0f));
			FuelGUI fuelGui = fuel.AddComponent<FuelGUI>();
			// This has the same effect as calling Transition, but the transition is not stored on
			// FuelGUI.
			fuel.AddComponent<GUI3DSlideTransition>().StartOnEnable = false;
			fuelGui.Icon = Obj(fuel.transform, "Icon", 0f, 120f, 48f, 48f);
			fuelGui.FuelIndicator = Obj(fuel.transform, "FuelIndicator", 0f, -100f, 40f, 10f);
			// The indicator is placed at y -100, the same value as Position1; Position2 is its
			// mirror at 100.
			fuelGui.Position1 = -100f;
			fuelGui.Position2 = 100f;

			GameObject nitro = SceneParts.Child(hud, "Nitro", new Vector3(430f, 0f, 0f));
			NitroGUI nitroGui = nitro.AddComponent<NitroGUI>();
			nitro.AddComponent<GUI3DSlideTransition>().StartOnEnable = false;
			nitroGui.NitroIndicator = Obj(nitro.transform, "NitroIndicator", 0f, -100f, 40f, 10f);
			nitroGui.Position1 = -100f;
			nitroGui.Position2 = 100f;

			// The mission note and the mob mission note both sit at (0, 250).
			MissionInGameGUI mission = LoadingParts.Mission<MissionInGameGUI>(hud, "MissionNote", new Vector3(0f, 250f, 0f));
			mission.transition = Transition<GUI3DSlideTransition>(mission.gameObject);
			// shown a while, then the next mission that moved on
			mission.transition.TimerToEnd = 2f;
			MobMissionInGameGUI mobMission = LoadingParts.Mission<MobMissionInGameGUI>(hud, "MobMission", new Vector3(0f, 250f, 0f));
			mobMission.transition = Transition<GUI3DSlideTransition>(mobMission.gameObject);

			// The TutorialHud panel is created here, on the root rather than the HUD; Tutorial
			// fills it and also adds the reminder to the HUD.
			Tutorial(hud, SceneParts.Panel(root, "TutorialHud", camera).transform);
			Highscore(hud);
			FriendHighscoreNote.Build(hud);

			GameObject early = SceneParts.Child(hud, "EarlyStart", new Vector3(0f, -200f, 0f));
			EarlyStartPopUp earlyStart = early.AddComponent<EarlyStartPopUp>();
			// This transition is stored on InGameWorld.EarlyStart, not on the EarlyStartPopUp
			// built just above.
			InGameWorld.EarlyStart.EarlyStartTransition = Transition<GUI3DPopFrontTransition>(early);
			// The button sits at the popup's centre, with its counter 60 below.
			earlyStart.Button = SceneParts.Button(early.transform, "EarlyStart", null, 0f, 0f);
			earlyStart.Counter = SceneParts.Text(early.transform, "EarlyStartCounter", string.Empty, new Vector3(0f, -60f, 0f));

			// The resume countdown sits at the HUD's centre, with its text on the same spot.
			GameObject countdown = SceneParts.Child(hud, "ResumeCountDown", Vector3.zero);
			ResumeCountDownGUI resume = countdown.AddComponent<ResumeCountDownGUI>();
			resume.transition = Transition<GUI3DPopFrontTransition>(countdown);
			resume.text = SceneParts.Text(countdown.transform, "Count", string.Empty, Vector3.zero);

			// The mob time shares y 340 with the score, at the centre.
			GameObject mobTime = SceneParts.Child(hud, "MobTime", new Vector3(0f, 340f, 0f));
			MobTimeGUI mobTimeGui = mobTime.AddComponent<MobTimeGUI>();
			mobTimeGui.transition = Transition<GUI3DSlideTransition>(mobTime);
			mobTimeGui.text = SceneParts.Text(mobTime.transform, "Time", string.Empty, Vector3.zero);

			GameObject semaphore = SceneParts.Child(hud, "Semaphore", new Vector3(0f, 150f, 0f));
			VersusSemaphoreGUI sem = semaphore.AddComponent<VersusSemaphoreGUI>();
			sem.transition = Transition<GUI3DPopFrontTransition>(semaphore);
			// Each array holds three lights. Red, green and off for the same light share one spot,
			// at x -60, 0 and 60, which leaves 12 units between the 48-wide lights.
			sem.redLights = new GameObject[3];
			sem.greenLights = new GameObject[3];
			sem.offLights = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				sem.redLights[i] = Obj(semaphore.transform, "Red" + (i + 1), -60f + i * 60f, 0f, 48f, 48f).gameObject;
				sem.greenLights[i] = Obj(semaphore.transform, "Green" + (i + 1), -60f + i * 60f, 0f, 48f, 48f).gameObject;
				sem.offLights[i] = Obj(semaphore.transform, "Off" + (i + 1), -60f + i * 60f, 0f, 48f, 48f).gameObject;
			}

			// The coins collected in the treasure cave, shown from its coins on until the portal's exit.
			GameObject portalCoins = SceneParts.Child(hud, "PortalCoins", new Vector3(0f, 200f, 0f));
			// The text is created before the component, and its reference is handed over right
			// after.
			GUI3DText portalCoinsText = SceneParts.Text(portalCoins.transform, "PortalCoinsCount", string.Empty, Vector3.zero);
			PortalCollectedCoinsGUI portalCoinsGui = portalCoins.AddComponent<PortalCollectedCoinsGUI>();
			portalCoinsGui.text = portalCoinsText;
			portalCoinsGui.transition = Transition<GUI3DPopFrontTransition>(portalCoins);

			VersusPositionsGUI positions = SceneParts.Child(hud, "VersusPositions", new Vector3(0f, -340f, 0f)).AddComponent<VersusPositionsGUI>();
			Transition<GUI3DSlideTransition>(positions.gameObject);
			// halfWidth is 300, and all four marks start at the centre of VersusPositions.
			positions.halfWidth = 300f;
			positions.player = Obj(positions.transform, "PlayerMark", 0f, 0f, 32f, 32f);
			positions.ghost1 = Obj(positions.transform, "Ghost1Mark", 0f, 0f, 32f, 32f);
			positions.ghost2 = Obj(positions.transform, "Ghost2Mark", 0f, 0f, 32f, 32f);
			positions.ghost3 = Obj(positions.transform, "Ghost3Mark", 0f, 0f, 32f, 32f);
		}

		/// <summary>The adrenaline meter, its bonus multiplier and the bonus notification.</summary>
		static void Adrenaline(Transform hud)
		{
			// The meter sits at the top centre, y 330.
			GameObject go = SceneParts.Child(hud, "Adrenaline", new Vector3(0f, 330f, 0f));
			AdrenalineBonusGUI a = go.AddComponent<AdrenalineBonusGUI>();
			// Added directly, so StartOnEnable keeps its default, unlike the transitions made by
			// Transition.
			go.AddComponent<GUI3DTransition>();
			a.barContainer = Obj(go.transform, "BarContainer", 0f, 0f, 320f, 30f);
			// The 300-wide bar inside the 320 by 30 container leaves 10 units on each side and 5
			// above and below its 20-unit height.
			a.progressBar = Bar(a.barContainer.transform, "AdrenalineBar", 0f, 0f, 300f);
			// At x 190 the multiplier text starts 30 past the container's right edge, which lies
			// at 160.
			a.MultiplierText = SceneParts.Text(go.transform, "Multiplier", "x1", new Vector3(190f, 0f, 0f));
			// turbulenceCurve falls from 1 to 0 over 0 to 1, while scaleAnimationCurve rises from
			// 0 to 1.
			a.turbulenceCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
			a.scaleAnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

			GameObject m = SceneParts.Child(go.transform, "BonusMultiplier", new Vector3(0f, -50f, 0f));
			BonusMultiplierGUI multiplier = m.AddComponent<BonusMultiplierGUI>();
			multiplier.PopTransition = Transition<GUI3DPopFrontTransition>(m);
			multiplier.SlideTransition = Transition<GUI3DSlideTransition>(m);
			multiplier.BonusText = SceneParts.Text(m.transform, "Text", string.Empty, Vector3.back);

			// Both objects must exist before the four assignments below. The multiplier and the
			// notification point at each other, and the adrenaline meter holds both.
			BonusNotificationGUI notification = Notification(go.transform, "BonusNotification", 0f, -100f);
			multiplier.BonusNotification = notification;
			notification.BonusMultiplierGUI = multiplier;
			a.BonusMultiplierGUI = multiplier;
			a.BonusNotificationPopup = notification;
		}

		/// <summary>
		/// The button reminder on the HUD; the tutorial's button hints, its progress note, the reaper
		/// lesson and the skip button on the tutorial's HUD.
		/// </summary>
		static void Tutorial(Transform hud, Transform tutorial)
		{
			// The tutorial's buttons go on the TutorialHud panel and the reminder's on the HUD, in
			// the same layout: buttons at x -300 and 300, with texts 60 above them.
			GameObject buttons = SceneParts.Child(tutorial, "TutorialButtons", new Vector3(0f, -250f, 0f));
			TutorialButtonsGUI tb = buttons.AddComponent<TutorialButtonsGUI>();
			// One base GUI3DTransition moves both tutorial buttons, whereas the reminder gives
			// each button its own pop transition.
			tb.transition = Transition<GUI3DTransition>(buttons);
			tb.leftButton = SceneParts.Button(buttons.transform, "TutorialLeft", null, -300f, 0f);
			tb.leftText = SceneParts.Text(buttons.transform, "TutorialLeftText", string.Empty, new Vector3(-300f, 60f, 0f));
			tb.rightButton = SceneParts.Button(buttons.transform, "TutorialRight", null, 300f, 0f);
			tb.rightText = SceneParts.Text(buttons.transform, "TutorialRightText", string.Empty, new Vector3(300f, 60f, 0f));
			// Both curves here rise linearly from 0 to 1.
			tb.curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

			GameObject reminder = SceneParts.Child(hud, "ButtonReminder", new Vector3(0f, -250f, 0f));
			ButtonUsageReminderGUI r = reminder.AddComponent<ButtonUsageReminderGUI>();
			r.leftButton = SceneParts.Button(reminder.transform, "ReminderLeft", null, -300f, 0f);
			r.leftButtonTransition = Transition<GUI3DPopFrontTransition>(r.leftButton.gameObject);
			r.leftText = SceneParts.Text(reminder.transform, "ReminderLeftText", string.Empty, new Vector3(-300f, 60f, 0f));
			r.rightButton = SceneParts.Button(reminder.transform, "ReminderRight", null, 300f, 0f);
			r.rightButtonTransition = Transition<GUI3DPopFrontTransition>(r.rightButton.gameObject);
			r.rightText = SceneParts.Text(reminder.transform, "ReminderRightText", string.Empty, new Vector3(300f, 60f, 0f));
			r.curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

			GameObject progress = SceneParts.Child(tutorial, "TutorialProgress", new Vector3(0f, 200f, 0f));
			TutorialProgressGUI tp = progress.AddComponent<TutorialProgressGUI>();
			tp.titleText = SceneParts.Text(progress.transform, "TutorialTitle", string.Empty, new Vector3(0f, 60f, 0f));
			tp.titleTransition = Transition<GUI3DPopFrontTransition>(tp.titleText.gameObject);
			// The 80 by 80 background sits under the 64 by 64 icon at the same spot, x -300.
			tp.IconBackground = Obj(progress.transform, "IconBackground", -300f, 0f, 80f, 80f);
			tp.Icon = Obj(progress.transform, "Icon", -300f, 0f, 64f, 64f);
			tp.stepDescriptionText = SceneParts.Text(progress.transform, "StepDescription", string.Empty, new Vector3(0f, 15f, 0f));
			tp.progressText = SceneParts.Text(progress.transform, "StepProgress", string.Empty, new Vector3(250f, -20f, 0f));
			tp.progressBar = Bar(progress.transform, "StepProgressBar", 0f, -20f, 400f);
			tp.progressBarTransition = Transition<GUI3DSlideTransition>(tp.progressBar.gameObject);
			// Only the transition of StepComplete is stored; the object itself is not kept.
			GUI3DObject complete = Obj(progress.transform, "StepComplete", 300f, 0f, 64f, 64f);
			tp.missionCompleteIconTransition = Transition<GUI3DPopFrontTransition>(complete.gameObject);

			GameObject reaper = SceneParts.Child(tutorial, "TutorialReaper", Vector3.zero);
			TutorialReaperGUI tr = reaper.AddComponent<TutorialReaperGUI>();
			tr.transition = Transition<GUI3DPopFrontTransition>(reaper);
			tr.descriptionText = SceneParts.Text(reaper.transform, "ReaperLesson", string.Empty, new Vector3(0f, 150f, 0f));
			// The lesson's images are stored as transforms, not as GUI3D objects.
			tr.tildeImage = Obj(reaper.transform, "Tilde", -200f, 0f, 128f, 128f).transform;
			tr.ipadIdleImage = Obj(reaper.transform, "DeviceIdle", 0f, 0f, 128f, 128f).transform;
			tr.ipadTapImage = Obj(reaper.transform, "DeviceTap", 0f, 0f, 128f, 128f).transform;
			tr.grimmyImage = Obj(reaper.transform, "Grimmy", 200f, 0f, 128f, 128f).transform;
			tr.adrenalineBarImage = Obj(reaper.transform, "AdrenalineBarImage", 0f, 100f, 300f, 30f).transform;
			GUI3DText tap = SceneParts.Text(reaper.transform, "TapToContinue", "Tap to continue", new Vector3(0f, -200f, 0f));
			tr.tapToContinueTransition = Transition<GUI3DPopFrontTransition>(tap.gameObject);

			SceneParts.Button(tutorial, "SkipTutorial", null, 400f, -240f).gameObject.AddComponent<SkipTutorialButton>();
		}

		/// <summary>The note that the player is near the highscore.</summary>
		static void Highscore(Transform hud)
		{
			// The note sits at (0, 150), the same spot as the versus semaphore.
			GameObject go = SceneParts.Child(hud, "HighscoreNote", new Vector3(0f, 150f, 0f));
			HighscorePopupGUI h = go.AddComponent<HighscorePopupGUI>();
			h.transition = Transition<GUI3DSlideTransition>(go);
			h.IconBackground = Obj(go.transform, "IconBackground", -250f, 0f, 80f, 80f);
			h.Icon = Obj(go.transform, "Icon", -250f, 0f, 64f, 64f);
			h.DescriptionText = SceneParts.Text(go.transform, "Description", string.Empty, new Vector3(0f, 15f, 0f));
			// The hint transition pops the description text's own object.
			h.hintTransition = Transition<GUI3DPopFrontTransition>(h.DescriptionText.gameObject);
			h.ProgressText = SceneParts.Text(go.transform, "Progress", string.Empty, new Vector3(200f, -20f, 0f));
			h.ProgressBar = Bar(go.transform, "ProgressBar", 0f, -20f, 300f);
		}

		/// <summary>The intro's HUD: skip button and the names of the rider and the reaper.</summary>
		static void IntroHud(Transform root, Camera camera)
		{
			Transform panel = SceneParts.Panel(root, "IntroHud", camera).transform;
			SceneParts.Button(panel, "SkipIntro", null, 400f, -320f).gameObject.AddComponent<SkipIntroductionButton>();

			// The player's name text starts empty, with a subtext 40 below it; the reaper's name,
			// in contrast, is fixed at "Grimmy".
			GameObject fred = SceneParts.Child(panel, "PlayerName", new Vector3(-250f, 200f, 0f));
			IntroductionFredName fredName = fred.AddComponent<IntroductionFredName>();
			// Both name transitions are left unstored, so they sit only on the name objects.
			Transition<GUI3DPopFrontTransition>(fred);
			fredName.playerText = SceneParts.Text(fred.transform, "Name", string.Empty, Vector3.zero);
			fredName.subText = SceneParts.Text(fred.transform, "Subtext", string.Empty, new Vector3(0f, -40f, 0f));

			GameObject grimmy = SceneParts.Child(panel, "ReaperName", new Vector3(250f, 200f, 0f));
			grimmy.AddComponent<IntroductionGrimmyName>();
			Transition<GUI3DPopFrontTransition>(grimmy);
			SceneParts.Text(grimmy.transform, "Name", "Grimmy", Vector3.zero);
		}

		/// <summary>The lives left, shown after a death that the rider comes back from.</summary>
		static void LifeLost(Transform root, Camera camera)
		{
			GUI3D panel = SceneParts.Panel(root, "LifeLost", camera);
			GameObject go = SceneParts.Child(panel.transform, "LifeLostManager", Vector3.zero);
			LifeLostManager lifeLost = go.AddComponent<LifeLostManager>();
			// Added directly, so StartOnEnable keeps its default, while each life below gets a
			// transition through Transition.
			go.AddComponent<GUI3DPopFrontTransition>();
			lifeLost.Container = SceneParts.Child(go.transform, "Container", Vector3.zero);
			lifeLost.Lives = new GUI3DObject[3];
			lifeLost.LivesBG = new GUI3DObject[3];
			for (int i = 0; i < 3; i++)
			{
				// The three slots are at x -100, 0 and 100. Each 80-wide background is created
				// before its 64-wide life, in the same spot.
				lifeLost.LivesBG[i] = Obj(lifeLost.Container.transform, "LifeBG" + (i + 1), -100f + i * 100f, 0f, 80f, 80f);
				lifeLost.Lives[i] = Obj(lifeLost.Container.transform, "Life" + (i + 1), -100f + i * 100f, 0f, 64f, 64f);
				Transition<GUI3DPopFrontTransition>(lifeLost.Lives[i].gameObject);
			}
		}
	}
}
