/*
 * The main menu's Versus panel: the single player stages (VersusSinglePlayerGUI: the stage, its
 * requirement, its ghosts, weather and vehicle, the way to the next and previous stage and the
 * race) beside the Back button, and the races against a friend (VersusMultiplayerGUI: the friend,
 * the vehicle and difficulty, the race, hidden behind "Coming soon"; the pending matches' list).
 * The stages come from the VersusListManager kept from the start. VersusPopups builds the matches'
 * popups.
 */
using UnityEngine;

namespace Scenes
{
	public static partial class MainMenuPanels
	{
		/// <summary>
		/// The single player side sits at negative x and the friend side at positive x; both are
		/// children of the panel placed at its origin.
		/// </summary>
		static void Versus(Transform root, Camera camera)
		{
			Transform panel = BackOnly(root, camera, "Versus", null, null, null, null);
			VersusSinglePlayerGUI sp = SceneParts.Child(panel, "SinglePlayer", Vector3.zero).AddComponent<VersusSinglePlayerGUI>();
			Transform t = sp.transform;
			sp.stageText = SceneParts.Text(t, "Stage", string.Empty, new Vector3(-200f, 240f, 0f));
			sp.requirementsText = SceneParts.Text(t, "Requirements", string.Empty, new Vector3(-200f, 180f, 0f));
			// Each set holds as many icons as its number, and Ghosts starts every set at the same
			// x. The three sets therefore share slots: Ghost1_1, Ghost2_1 and Ghost3_1 all sit at
			// (-300, 60), and Ghost3_3 alone takes (-100, 60).
			sp.ghosts1 = Ghosts(t, "Ghost1_", 1);
			sp.ghosts2 = Ghosts(t, "Ghost2_", 2);
			sp.ghosts3 = Ghosts(t, "Ghost3_", 3);
			// The weather and vehicle holders each carry their icon at offset (0, 0), so moving a
			// holder moves its icon with it.
			sp.weather = SceneParts.Child(t, "Weather", new Vector3(-300f, -60f, 0f));
			sp.weatherIcon = InGameHud.Obj(sp.weather.transform, "WeatherIcon", 0f, 0f, 64f, 64f);
			sp.vehicle = SceneParts.Child(t, "Vehicle", new Vector3(-100f, -60f, 0f));
			sp.vehicleIcon = InGameHud.Obj(sp.vehicle.transform, "VehicleIcon", 0f, 0f, 64f, 64f);
			sp.prevStageButton = SceneParts.Button(t, "PrevStage", null, -420f, -180f);
			sp.nextStageButton = SceneParts.Button(t, "NextStage", null, 20f, -180f);
			sp.raceButton = SceneParts.Button(t, "Race", null, 400f, -320f);

			VersusMultiplayerGUI mp = SceneParts.Child(panel, "Multiplayer", new Vector3(0f, 0f, 0f)).AddComponent<VersusMultiplayerGUI>();
			t = mp.transform;
			// GetComponent looks only on the panel's own object, not on its children.
			mp.gui3d = panel.GetComponent<GUI3D>();
			mp.friendSelector = SceneParts.Button(t, "SelectFriend", null, 250f, 240f);
			mp.friendName = SceneParts.Text(t, "FriendName", string.Empty, new Vector3(250f, 180f, 0f));
			mp.friendFace = InGameHud.Obj(t, "FriendFace", 420f, 240f, 64f, 64f);
			mp.buttonEasy = SceneParts.Button(t, "Easy", null, 150f, 100f);
			mp.buttonNormal = SceneParts.Button(t, "Normal", null, 300f, 100f);
			mp.buttonHard = SceneParts.Button(t, "Hard", null, 450f, 100f);
			mp.buttonSnowboard = SceneParts.Button(t, "Snowboard", null, 150f, 0f);
			mp.buttonSnowmobile = SceneParts.Button(t, "Snowmobile", null, 300f, 0f);
			mp.buttonJetpack = SceneParts.Button(t, "Jetpack", null, 450f, 0f);
			mp.buttonRace = SceneParts.Button(t, "RaceFriend", null, 300f, -100f);
			// The note sits at (300, 0), the same spot as the Snowmobile button.
			mp.comingSoon = SceneParts.Text(t, "ComingSoon", "Coming soon", new Vector3(300f, 0f, 0f));
			// Find looks among the direct children of the Multiplayer object for the name
			// "PendingMatches". That name is the button built on this same line, so the component
			// gets its own button.
			SceneParts.Button(t, "PendingMatches", null, 300f, -200f).gameObject.AddComponent<VersusPendingMatchesButton>().button = t.Find("PendingMatches").GetComponent<GUI3DButton>();
		}

		/// <summary>
		/// The pending matches' list (three a page, each with its play button) and the result of a
		/// match the player sent, once the friend has raced it.
		/// </summary>
		public static void VersusPopups(Transform popups)
		{
			GUI3DPopup list = SceneParts.Popup(popups, "VersusPendingMatchesList", "Pending matches", string.Empty);
			VersusPendingMatchesListGUI l = list.gameObject.AddComponent<VersusPendingMatchesListGUI>();
			Transform t = list.transform;
			l.nextPageButton = SceneParts.Button(t, "NextPage", null, 250f, -140f);
			l.prevPageButton = SceneParts.Button(t, "PrevPage", null, -250f, -140f);
			// The processing note and the empty-list note share the popup's center, so they
			// overlap wherever both are shown.
			l.processing = SceneParts.Text(t, "ProcessingMatches", "Processing...", new Vector3(0f, 0f, -1f));
			l.noPendingMatches = SceneParts.Text(t, "NoPendingMatches", "No pending matches", new Vector3(0f, 0f, -1f));
			// The array's length and the loop's count are both 3; a change of rows has to change
			// both.
			l.pendingMatchesGUI = new VersusPendingMatchGUI[3];
			for (int i = 0; i < 3; i++)
			{
				// Rows step down by 70 from y 90: Match1 at 90, Match2 at 20, Match3 at -50.
				VersusPendingMatchGUI m = SceneParts.Child(t, "Match" + (i + 1), new Vector3(0f, 90f - i * 70f, -1f)).AddComponent<VersusPendingMatchGUI>();
				m.friendFace = InGameHud.Obj(m.transform, "Face", -250f, 0f, 48f, 48f);
				m.friendName = SceneParts.Text(m.transform, "Name", string.Empty, new Vector3(-180f, 0f, 0f));
				m.retries = SceneParts.Text(m.transform, "Retries", string.Empty, new Vector3(-60f, 0f, 0f));
				m.time = SceneParts.Text(m.transform, "Time", string.Empty, new Vector3(40f, 0f, 0f));
				m.vehicleIcon = InGameHud.Obj(m.transform, "Vehicle", 110f, 0f, 48f, 48f);
				m.difficultyText = SceneParts.Text(m.transform, "Difficulty", string.Empty, new Vector3(160f, 0f, 0f));
				// The play buttons get distinct names, PlayMatch1 to PlayMatch3, so that each
				// row's button can be told apart by name.
				m.playButton = SceneParts.Button(m.transform, "PlayMatch" + (i + 1), null, 240f, 0f);
				l.pendingMatchesGUI[i] = m;
			}
			// Closing the list answers No.
			SceneParts.PopupButton(list, "CloseMatches", GUI3DPopupManager.PopupResult.No, 0f);

			GUI3DPopup finished = SceneParts.Popup(popups, "VersusFinishedMatch", "Match result", string.Empty);
			VersusFinishedMatchGUI f = finished.gameObject.AddComponent<VersusFinishedMatchGUI>();
			t = finished.transform;
			// Brag sits at the bottom left, across from the close button at x 150 on the same row.
			f.bragButton = SceneParts.Button(t, "Brag", null, -150f, -140f);
			f.vehicleIcon = InGameHud.Obj(t, "Vehicle", -200f, 100f, 48f, 48f);
			f.difficultyText = SceneParts.Text(t, "Difficulty", string.Empty, new Vector3(-140f, 100f, -1f));
			// The friend's column is at x 150 and the player's at x -150, each with a face at y
			// 40, then name, time and tries at y 0, -40 and -80.
			f.friendFace = InGameHud.Obj(t, "FriendFace", 150f, 40f, 48f, 48f);
			f.friendName = SceneParts.Text(t, "FriendName", string.Empty, new Vector3(150f, 0f, -1f));
			f.friendTime = SceneParts.Text(t, "FriendTime", string.Empty, new Vector3(150f, -40f, -1f));
			f.friendTries = SceneParts.Text(t, "FriendTries", string.Empty, new Vector3(150f, -80f, -1f));
			f.playerFace = InGameHud.Obj(t, "PlayerFace", -150f, 40f, 48f, 48f);
			f.playerName = SceneParts.Text(t, "PlayerName", string.Empty, new Vector3(-150f, 0f, -1f));
			f.playerTime = SceneParts.Text(t, "PlayerTime", string.Empty, new Vector3(-150f, -40f, -1f));
			f.playerTries = SceneParts.Text(t, "PlayerTries", string.Empty, new Vector3(-150f, -80f, -1f));
			// The won and lost texts share the spot (0, 100).
			f.youWon = SceneParts.Text(t, "YouWon", "You won!", new Vector3(0f, 100f, -1f));
			f.youLost = SceneParts.Text(t, "YouLost", "You lost!", new Vector3(0f, 100f, -1f));
			SceneParts.PopupButton(finished, "CloseResult", GUI3DPopupManager.PopupResult.OK, 150f);
		}

		/// <summary>
		/// Builds count 80 by 80 icons in a row at y 60, named name plus 1, 2 and so on, with x =
		/// -300 + i * 100. A count of 0 gives an empty array.
		/// </summary>
		static GUI3DObject[] Ghosts(Transform parent, string name, int count)
		{
			GUI3DObject[] ghosts = new GUI3DObject[count];
			for (int i = 0; i < count; i++)
			{
				ghosts[i] = InGameHud.Obj(parent, name + (i + 1), -300f + i * 100f, 60f, 80f, 80f);
			}
			return ghosts;
		}
	}
}
