/*
 * The main menu scene.
 */
using UnityEngine;

namespace Scenes
{
	public static class MainMenuScene
	{
		[SceneBuilder("MainMenu", 2)]
		static void Build()
		{
			SceneParts.MainCamera();
		}
	}
}
