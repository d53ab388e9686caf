/*
 * The loading scene Loader shows while it loads a level other than a normal run (the main menu,
 * a mob or versus run): a black camera and the "LoaderGUIManager" GUI3D object Loader looks up by
 * name when the level is in, whose GUI3DTransition it plays out; under it the loading picture
 * (LoadingScreen picks one of the three skins), the spinning indicator and a hint.
 * LoadingParts builds the pieces the in-game loading scene shares.
 */
using UnityEngine;

namespace Scenes
{
	public static class LoadingScene
	{
		[SceneBuilder("Loading", 4)]
		static void Build()
		{
			SceneParts.MainCamera().backgroundColor = Color.black;
			Transform panel = LoadingParts.LoaderGui("Loading");
			LoadingParts.Hint(panel);
		}
	}

	/// <summary>The parts of the two loading scenes.</summary>
	public static class LoadingParts
	{
		/// <summary>
		/// The LoaderGUIManager object with its GUI camera and one panel, named as given, that holds
		/// the transition Loader plays out, the loading picture and the spinning indicator. Returns
		/// the panel.
		/// </summary>
		public static Transform LoaderGui(string panelName)
		{
			GameObject root = new GameObject("LoaderGUIManager");
			Camera camera = SceneParts.GuiCamera(root.transform);
			GUI3D panel = SceneParts.Panel(root.transform, panelName, camera);
			GUI3DTransition transition = panel.gameObject.AddComponent<GUI3DTransition>();
			// Shown from the start; Loader starts the outro when the level is loaded.
			transition.StartOnEnable = true;

			GUI3DObject picture = SceneParts.Child(panel.transform, "LoadingScreen", new Vector3(0f, 0f, 10f)).AddComponent<GUI3DObject>();
			picture.ObjectSize = new Vector2(GUI3D.DefaultReferenceWidth, GUI3D.DefaultReferenceHeight);
			picture.gameObject.AddComponent<LoadingScreen>();

			SceneParts.Text(panel.transform, "LoadingText", "Loading...", new Vector3(300f, -330f, 0f));
			GUI3DObject indicator = SceneParts.Child(panel.transform, "LoadingIndicator", new Vector3(440f, -330f, 0f)).AddComponent<GUI3DObject>();
			indicator.ObjectSize = new Vector2(64f, 64f);
			indicator.gameObject.AddComponent<LoadingIndicator>();
			return panel.transform;
		}

		/// <summary>A hint text with its icon; Hints fills both from the player's level.</summary>
		public static Hints Hint(Transform panel)
		{
			GUI3DText text = SceneParts.Text(panel, "Hint", string.Empty, new Vector3(0f, -200f, 0f));
			Hints hints = text.gameObject.AddComponent<Hints>();
			hints.Icon = SceneParts.Child(panel, "HintIcon", new Vector3(-380f, -200f, 0f)).AddComponent<GUI3DObject>();
			hints.Icon.ObjectSize = new Vector2(96f, 96f);
			hints.AverageExcludeScenes = new string[0];
			hints.GoodExcludeScenes = new string[0];
			return hints;
		}

		/// <summary>
		/// A mission slot: icon and its background, description, progress text and bar, the
		/// completed mark with its transition and the tagged-mission mark.
		/// </summary>
		public static T Mission<T>(Transform parent, string name, Vector3 position) where T : MissionGUI
		{
			GameObject go = SceneParts.Child(parent, name, position);
			T mission = go.AddComponent<T>();
			mission.IconBackground = SceneParts.Child(go.transform, "IconBackground", new Vector3(-300f, 0f, 1f)).AddComponent<GUI3DObject>();
			mission.IconBackground.ObjectSize = new Vector2(80f, 80f);
			mission.Icon = SceneParts.Child(go.transform, "Icon", new Vector3(-300f, 0f, 0f)).AddComponent<GUI3DObject>();
			mission.Icon.ObjectSize = new Vector2(64f, 64f);
			mission.missionDescriptionText = SceneParts.Text(go.transform, "Description", string.Empty, new Vector3(0f, 15f, 0f));
			mission.progressText = SceneParts.Text(go.transform, "Progress", string.Empty, new Vector3(250f, -20f, 0f));
			mission.progressBar = SceneParts.Child(go.transform, "ProgressBar", new Vector3(0f, -20f, 0f)).AddComponent<GUI3DProgressBar>();
			mission.progressBar.ObjectSize = new Vector2(400f, 16f);
			GameObject complete = SceneParts.Child(go.transform, "Complete", new Vector3(300f, 0f, -1f));
			mission.missionCompleteIcon = complete.AddComponent<GUI3DObject>();
			mission.missionCompleteIcon.ObjectSize = new Vector2(64f, 64f);
			mission.missionCompleteIconTransition = complete.AddComponent<GUI3DPopFrontTransition>();
			mission.missionCompleteIconTransition.StartOnEnable = false;
			mission.taggedMissionIcon = SceneParts.Child(go.transform, "Tagged", new Vector3(-340f, 30f, -1f)).AddComponent<GUI3DObject>();
			mission.taggedMissionIcon.ObjectSize = new Vector2(32f, 32f);
			return mission;
		}
	}
}
