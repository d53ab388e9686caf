/*
 * The main menu's Versus panel: the single player stages (VersusSinglePlayerGUI: the stage, its
 * requirement, its ghosts, weather and vehicle, the way to the next and previous stage and the
 * race) beside the Back button, and the races against a friend (VersusMultiplayerGUI: the friend,
 * the vehicle and difficulty, the race, hidden behind "Coming soon"). The stages come from the
 * VersusListManager kept from the start.
 */
using UnityEngine;

namespace Scenes
{
	public static partial class MainMenuPanels
	{
		static void Versus(Transform root, Camera camera)
		{
			Transform panel = BackOnly(root, camera, "Versus", null, null, null, null);
			VersusSinglePlayerGUI sp = SceneParts.Child(panel, "SinglePlayer", Vector3.zero).AddComponent<VersusSinglePlayerGUI>();
			Transform t = sp.transform;
			sp.stageText = SceneParts.Text(t, "Stage", string.Empty, new Vector3(-200f, 240f, 0f));
			sp.requirementsText = SceneParts.Text(t, "Requirements", string.Empty, new Vector3(-200f, 180f, 0f));
			sp.ghosts1 = Ghosts(t, "Ghost1_", 1);
			sp.ghosts2 = Ghosts(t, "Ghost2_", 2);
			sp.ghosts3 = Ghosts(t, "Ghost3_", 3);
			sp.weather = SceneParts.Child(t, "Weather", new Vector3(-300f, -60f, 0f));
			sp.weatherIcon = InGameHud.Obj(sp.weather.transform, "WeatherIcon", 0f, 0f, 64f, 64f);
			sp.vehicle = SceneParts.Child(t, "Vehicle", new Vector3(-100f, -60f, 0f));
			sp.vehicleIcon = InGameHud.Obj(sp.vehicle.transform, "VehicleIcon", 0f, 0f, 64f, 64f);
			sp.prevStageButton = SceneParts.Button(t, "PrevStage", null, -420f, -180f);
			sp.nextStageButton = SceneParts.Button(t, "NextStage", null, 20f, -180f);
			sp.raceButton = SceneParts.Button(t, "Race", null, 400f, -320f);

			VersusMultiplayerGUI mp = SceneParts.Child(panel, "Multiplayer", new Vector3(0f, 0f, 0f)).AddComponent<VersusMultiplayerGUI>();
			t = mp.transform;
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
			mp.comingSoon = SceneParts.Text(t, "ComingSoon", "Coming soon", new Vector3(300f, 0f, 0f));
		}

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
