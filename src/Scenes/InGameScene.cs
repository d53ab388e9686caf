/*
 * The InGame scene, a run: the world and its managers (InGameWorld), the introduction set
 * (IntroductionManager with its camera, the rider's and the reaper's containers, the outhouse and
 * the intro's track segment), and the GUI3D manager starting at Hud with the InGameTransitions
 * list, the HUD panels (InGameHud), the menus and popups (InGamePanels), and the scripts of the
 * GUI: in-game incentives (run at the Incentives state), screen darkening, the resume hook.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	public static class InGameScene
	{
		[SceneBuilder("InGame", 6)]
		static void Build()
		{
			InGameWorld.Build();
			Introduction();

			GUI3DManager manager = SceneParts.GuiManager("Hud");
			GameObject root = manager.gameObject;
			root.AddComponent<InGameTransitions>();
			root.AddComponent<ScreenDarkenManager>();
			root.AddComponent<InGameResume>();
			Camera guiCamera = SceneParts.GuiCamera(root.transform);
			InGameHud.Build(root.transform, guiCamera);
			InGamePanels.Build(root.transform, guiCamera);

			InGameIncentives incentives = new GameObject("InGameIncentives").AddComponent<InGameIncentives>();
			incentives.IncentivesState = "Incentives";
		}

		/// <summary>
		/// The intro: the manager's time-scale animation, whose end ends the intro, the intro camera and
		/// the containers the manager plays its shots on, inside the introduction set it places on the track.
		/// </summary>
		static void Introduction()
		{
			GameObject go = new GameObject("IntroductionManager");
			IntroductionManager intro = go.AddComponent<IntroductionManager>();
			// the cut-scene's time line; its end ends the intro
			AnimationClip timeLine = new AnimationClip();
			timeLine.name = "Introduction_TimeScale";
			timeLine.length = 12f;
			AnimationEvent end = new AnimationEvent();
			end.time = timeLine.length;
			end.functionName = "FinishIntroduction";
			timeLine.AddEvent(end);
			go.AddComponent<Animation>().AddClip(timeLine, timeLine.name);

			GameObject container = new GameObject("Introduction");
			IntroductionContainer ic = container.AddComponent<IntroductionContainer>();
			ic.introductionSegmentTransform = CharacterPrefabs.Part("Segment", container.transform).transform;
			intro.introductionContainer = container.transform;

			GameObject camera = CharacterPrefabs.Part("IntroCamera", container.transform, new Vector3(0f, 3f, -8f));
			intro.introCamera = camera.AddComponent<Camera>();
			intro.introCamera.depth = 1f;
			camera.AddComponent<IntroductionCamera>();
			AddClips(camera.AddComponent<Animation>(), "Intro_Camera_Shot_1", "Intro_Camera_Shot_2", "Intro_Camera_Shot_3");

			GameObject outhouseGo = CharacterPrefabs.Part("Outhouse", container.transform, new Vector3(0f, 0f, 20f));
			OuthouseDestruction outhouse = outhouseGo.AddComponent<OuthouseDestruction>();
			outhouse.baseOuthouse = CharacterPrefabs.MeshPart("Base", outhouseGo.transform);
			outhouse.destroyedByPlayer = CharacterPrefabs.MeshPart("DestroyedByPlayer", outhouseGo.transform);
			outhouse.destroyedByGrimmy = CharacterPrefabs.MeshPart("DestroyedByGrimmy", outhouseGo.transform);
			outhouse.exploded = CharacterPrefabs.MeshPart("Exploded", outhouseGo.transform);
			outhouse.explosionOrigin = CharacterPrefabs.Part("ExplosionOrigin", outhouseGo.transform);
			outhouse.explosionParticles = new ParticleSystem[] { CharacterPrefabs.Particles("Explosion", outhouseGo.transform) };
			GameObject plank = CharacterPrefabs.MeshPart("Plank", outhouseGo.transform).gameObject;
			plank.AddComponent<Rigidbody>();
			plank.SetActive(false);
			outhouse.plankPrefabs = new Rigidbody[] { plank.GetComponent<Rigidbody>() };
			outhouse.maxPlanks = 10;
			intro.outhouse = outhouse;

			GameObject player = CharacterPrefabs.Part("PlayerContainer", container.transform, new Vector3(0f, 20f, 0f));
			AddClips(player.AddComponent<Animation>(), "Intro_Player_Fall", "Intro_Player_Fall_Closeup", "Intro_Player_Fall_Outhouse");
			IntroductionPlayer ip = CharacterPrefabs.Part("Player", player.transform).AddComponent<IntroductionPlayer>();
			ip.door = CharacterPrefabs.MeshPart("Door", player.transform).gameObject;
			CharacterPrefabs.Part("SnowboardOffset", ip.door.transform);
			ip.door2 = CharacterPrefabs.MeshPart("Door2", player.transform).gameObject;
			ip.outhouse = outhouse;
			ip.scarfConflicted = new List<GameObject>();
			ip.hatConflicted = new List<GameObject>();
			intro.playerContainer = player;

			GameObject grimmy = CharacterPrefabs.Part("GrimmyContainer", container.transform, new Vector3(2f, 20f, 0f));
			AddClips(grimmy.AddComponent<Animation>(), "Reaper_Fall", "Reaper_Outhouse");
			IntroductionGrimmy ig = grimmy.AddComponent<IntroductionGrimmy>();
			ig.outhouse = outhouse;
			ig.reaper = CharacterPrefabs.Part("Reaper", grimmy.transform);
			ig.reaper.AddComponent<Animator>().runtimeAnimatorController = CharacterPrefabs.Controller("Reaper");
			CharacterPrefabs.MeshPart("Reaper_Mesh", ig.reaper.transform);
			intro.grimmyContainer = grimmy;
		}

		static void AddClips(Animation animation, params string[] names)
		{
			foreach (string name in names)
			{
				AnimationClip clip = new AnimationClip();
				clip.name = name;
				clip.length = 2f;
				animation.AddClip(clip, name);
			}
		}
	}
}
