/*
 * The loading scene of a normal run (Loader shows it before InGame unless a mob or versus run is
 * on): the LoaderGUIManager panel of the other loading scene, a hint, and the player's three
 * active missions, which LoadingMissionsGUI fills from the missions manager. The scene has its
 * own MissionsManager with the mission lists of the game (InGameMissions), since nothing keeps
 * the menu's across loads.
 */
using UnityEngine;

namespace Scenes
{
	public static class LoadingInGameScene
	{
		[SceneBuilder("LoadingInGame", 5)]
		static void Build()
		{
			SceneParts.MainCamera().backgroundColor = Color.black;
			InGameMissions.Build();

			Transform panel = LoadingParts.LoaderGui("LoadingInGame");
			LoadingParts.Hint(panel);
			SceneParts.Text(panel, "MissionsTitle", "Missions", new Vector3(0f, 300f, 0f));
			LoadingMissionsGUI missions = SceneParts.Child(panel, "Missions", Vector3.zero).AddComponent<LoadingMissionsGUI>();
			missions.Missions = new MissionGUI[3];
			for (int i = 0; i < missions.Missions.Length; i++)
			{
				missions.Missions[i] = LoadingParts.Mission<MissionGUI>(missions.transform, "Mission" + (i + 1), new Vector3(0f, 200f - i * 110f, 0f));
			}
		}
	}
}
