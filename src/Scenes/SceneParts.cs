/*
 * Pieces that several scene builders share. The GUI3D parts of the menus are in
 * SceneParts.GUI3D.cs, so that scenes without menus don't wait for the GUI3D framework.
 */
using UnityEngine;

namespace Scenes
{
	public static partial class SceneParts
	{
		/// <summary>The scene's camera, tagged MainCamera.</summary>
		public static Camera MainCamera()
		{
			GameObject go = new GameObject("Main Camera");
			go.tag = "MainCamera";
			go.AddComponent<AudioListener>();
			return go.AddComponent<Camera>();
		}

		/// <summary>A child object at a local position.</summary>
		public static GameObject Child(Transform parent, string name, Vector3 position)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			go.transform.localPosition = position;
			return go;
		}
	}
}
