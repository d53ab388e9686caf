/*
 * The start-up scene: Startup sets the frame rate and loads the settings, StartupAndroid starts
 * Play Games on Android, Loader and GarvaRoInfo stay across loads, and LoadScene moves on to the
 * main menu.
 */
using UnityEngine;

namespace Scenes
{
	public static class StartupScene
	{
		[SceneBuilder("Startup", 1)]
		static void Build()
		{
			SceneParts.MainCamera();

			GameObject startup = new GameObject("Startup");
			startup.AddComponent<Startup>();
			if (Application.platform == RuntimePlatform.Android)
			{
				startup.AddComponent<StartupAndroid>();
			}

			new GameObject("Loader").AddComponent<Loader>();

			new GameObject("LoadMainMenu").AddComponent<LoadScene>().sceneToLoad = "MainMenu";
		}
	}
}
