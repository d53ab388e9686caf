/*
 * The first scene: a timed splash whose LoadScene fades out and moves on to Startup.
 */
using UnityEngine;

namespace Scenes
{
	public static class SplashScene
	{
		[SceneBuilder("Splash", 0)]
		static void Build()
		{
			SceneParts.MainCamera();

			LoadScene load = new GameObject("Splash").AddComponent<LoadScene>();
			load.sceneToLoad = "Startup";
			load.showSplash = true;
			load.fadeOut = true;
			load.splashTime = 2f;
		}
	}
}
