/*
 * Pieces that several scene builders share.
 */
using UnityEngine;

namespace Scenes
{
	public static class SceneParts
	{
		/// <summary>The scene's camera, tagged MainCamera.</summary>
		public static Camera MainCamera()
		{
			GameObject go = new GameObject("Main Camera");
			go.tag = "MainCamera";
			go.AddComponent<AudioListener>();
			return go.AddComponent<Camera>();
		}
	}
}
