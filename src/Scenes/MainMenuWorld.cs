/*
 * The 3D backdrop of the main menu: the rolling terrain ring, the rider swinging on it with the
 * reaper behind, the light, the snowfall and the board's snow particles, all blank placeholders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	public static class MainMenuWorld
	{
		public const int TerrainSegments = 5;

		/// <summary>Builds the backdrop seen by camera, tinted by the terrain.</summary>
		public static void Build(Camera camera)
		{
			GameObject world = new GameObject("World");

			Light light = SceneParts.Child(world.transform, "Directional Light", new Vector3(0f, 10f, 0f)).AddComponent<Light>();
			light.type = LightType.Directional;
			light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);

			ParticleSystem snow = CharacterPrefabs.Particles("Snowfall", world.transform);
			snow.transform.localPosition = new Vector3(0f, 8f, 6f);

			// The ring of terrain segments turning about the ring's axis below the rider.
			GameObject ring = SceneParts.Child(world.transform, "Terrain", new Vector3(0f, -40f, 8f));
			LoopTerrain terrain = ring.AddComponent<LoopTerrain>();
			terrain.segments = new Transform[TerrainSegments];
			terrain.sceneMaterialsToTint = new List<Material>();
			terrain.creditsFGMaterials = new List<Material>();
			for (int i = 0; i < TerrainSegments; i++)
			{
				GameObject pivot = SceneParts.Child(ring.transform, "Segment" + i, Vector3.zero);
				GameObject ground = SceneParts.Child(pivot.transform, "Ground", new Vector3(0f, 40f, 0f));
				ground.AddComponent<MeshFilter>();
				MeshRenderer renderer = ground.AddComponent<MeshRenderer>();
				renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
				terrain.sceneMaterialsToTint.Add(renderer.sharedMaterial);
				terrain.creditsFGMaterials.Add(renderer.sharedMaterial);
				terrain.segments[i] = pivot.transform;
			}
			terrain.cameraToTint = camera;

			// The rider: MainMenuPlayer puts the body CharBuilder makes under its object.
			MainMenuPlayer rider = CharacterPrefabs.CreateMainMenuPlayer(terrain);
			rider.transform.parent = world.transform;
			rider.transform.localPosition = new Vector3(0f, 0f, 5f);
			rider.snowfall = snow;
			rider.dirLight = light;

			// The reaper behind the rider; MainMenuPlayer makes the rider its target.
			GameObject grimmy = SceneParts.Child(world.transform, "Grimmy", new Vector3(0f, 0f, 11f));
			grimmy.AddComponent<Animator>().runtimeAnimatorController = CharacterPrefabs.Controller("MainMenu_Grimmy");
			grimmy.AddComponent<MainMenuGrimmy>();
		}
	}
}
