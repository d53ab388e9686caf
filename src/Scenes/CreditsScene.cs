/*
 * The credits scene, loaded from the main menu's LoadCredits: one GUI3D panel, Credits, whose
 * Back loads the main menu again (the transition CreditsTransitions adds), and the credits music,
 * which PlayMusic starts from SoundListCredits (ids 0 and 1: intro and loop).
 */
using UnityEngine;

namespace Scenes
{
	public static class CreditsScene
	{
		[SceneBuilder("Credits", 3)]
		static void Build()
		{
			SceneParts.MainCamera().backgroundColor = Color.black;

			new GameObject("SoundListCredits").AddComponent<SoundListCredits>();
			GameObject music = new GameObject("Music");
			PlayMusic play = music.AddComponent<PlayMusic>();
			// The credits list holds its intro and loop under the numbers of the menu's first two.
			play.Intro = SndIdMenu.SND_MUSIC_MENU_A;
			play.Loop = SndIdMenu.SND_MUSIC_MENU_B;
			PlayMusicCredits credits = music.AddComponent<PlayMusicCredits>();
			credits.Intro = SndIdCredits.SND_MUSIC_CREDITS_INTRO;
			credits.Loop = SndIdCredits.SND_MUSIC_CREDITS_LOOP;

			GUI3DManager manager = SceneParts.GuiManager("Credits");
			manager.gameObject.AddComponent<CreditsTransitions>();
			Camera guiCamera = SceneParts.GuiCamera(manager.transform);
			Transform panel = SceneParts.Panel(manager.transform, "Credits", guiCamera).transform;
			SceneParts.Text(panel, "Title", "Credits", new Vector3(0f, 330f, 0f));
			SceneParts.Text(panel, "Thanks", "Thanks for playing!", new Vector3(0f, 0f, 0f));
			SceneParts.Button(panel, "Back", "Back", -400f, -320f);
		}
	}
}
