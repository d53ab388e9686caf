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

		/// <summary>
		/// The scene's sound list, whose placeholder music clips last a second past the end time that the
		/// list gives each (where the next music starts while the tail rings on); ids: the list's id enum.
		/// </summary>
		public static T Sounds<T>(System.Type ids) where T : SoundList
		{
			T list = new GameObject(typeof(T).Name).AddComponent<T>();
			foreach (int id in System.Enum.GetValues(ids))
			{
				SoundList.SoundProp prop = list.GetSoundProp(id);
				if (prop != null && prop.type == SndType.SND_MUSIC && prop.Clip != null && prop.Clip.length < prop.endTime)
				{
					prop.Clip.length = prop.endTime + 1f;
				}
			}
			return list;
		}
	}
}
