/*
 * The vehicles' prefabs, with blank art: VehicleFactory (and the vehicle power-ups, for their
 * display model) load them by path from Character/Snowmobile, Character/Jetpack, Character/Bird
 * and Character/Snowball: the models the shop's gear names, the defaults of VehicleSkinIds and
 * the mob missions' bomb jetpack. One builder per kind of vehicle.
 */
using UnityEngine;

namespace Scenes
{
	public static class VehiclePrefabs
	{
		/// <summary>
		/// The parts every vehicle has: the Vehicle script, a kinematic body with its collider (off
		/// while ridden; the wrecks turn it on), the model with its renderer and the two materials.
		/// </summary>
		static T Shape<T>(string name, VehicleType type, Vector3 dockBoneOffset, out Collider collider) where T : Vehicle
		{
			GameObject root = new GameObject(name);
			T vehicle = root.AddComponent<T>();
			Rigidbody body = root.AddComponent<Rigidbody>();
			body.isKinematic = true;
			BoxCollider box = root.AddComponent<BoxCollider>();
			box.size = new Vector3(1f, 1f, 2f);
			collider = box;

			MeshRenderer model = CharacterPrefabs.MeshPart(name + "_Mesh", root.transform);
			vehicle.vehicleModel = model.gameObject;
			vehicle.vehicleRenderers = new Renderer[] { model };
			vehicle.lowQualityMaterial = model.sharedMaterial;
			vehicle.highQualityMaterial = CharacterPrefabs.Blank(name + "_HQ");
			vehicle.vehicleType = type;
			vehicle.dockBoneOffset = dockBoneOffset;
			vehicle.allowJumping = true;
			return vehicle;
		}

		[PrefabBuilder("Character/Snowmobile/Basic")]
		[PrefabBuilder("Character/Snowmobile/Racer")]
		[PrefabBuilder("Character/Snowmobile/Monster")]
		[PrefabBuilder("Character/Snowmobile/BasicSnowmobile")]
		static GameObject SnowmobilePrefab()
		{
			return Snowmobile("Snowmobile").gameObject;
		}

		/// <summary>
		/// The snowmobile: turning wheels, the tracks' material, the snow spray, the headlight
		/// (SnowmobileLight, with the cave occlusion it switches off when knocked off) and two trails.
		/// </summary>
		public static VehicleSnowmobile Snowmobile(string name)
		{
			Collider collider;
			VehicleSnowmobile snowmobile = Shape<VehicleSnowmobile>(name, VehicleType.Snowmobile, new Vector3(0f, -0.9f, 0f), out collider);
			collider.enabled = false;
			Transform root = snowmobile.transform;
			snowmobile.allowBraking = true;
			snowmobile.maxDamageResistance = 1;
			snowmobile.fuelConsumptionRate = 1f;

			MeshRenderer tracks = CharacterPrefabs.MeshPart("Tracks", root);
			snowmobile.tracksMaterial = tracks.sharedMaterial;
			snowmobile.wheels = new Transform[]
			{
				CharacterPrefabs.MeshPart("Wheel_Front", root).transform,
				CharacterPrefabs.MeshPart("Wheel_Back", root).transform
			};
			snowmobile.wheels[0].localPosition = new Vector3(0f, 0.2f, 0.8f);
			snowmobile.wheels[1].localPosition = new Vector3(0f, 0.2f, -0.8f);

			GameObject fx = CharacterPrefabs.Part("fxContainer", root, new Vector3(0f, 0f, -1f));
			CharacterPrefabs.Particles("SnowSpray", fx.transform);
			snowmobile.fxContainer = fx;

			GameObject light = CharacterPrefabs.Part("FrontLight", root, new Vector3(0f, 0.6f, 1.2f));
			snowmobile.frontLight = light.AddComponent<SnowmobileLight>();
			light.AddComponent<OccusionByCaves>();
			light.AddComponent<Light>();
			CharacterPrefabs.MeshPart("Beam", light.transform);

			Trail("Trail_Left", root, new Vector3(-0.4f, 0f, -1f));
			Trail("Trail_Right", root, new Vector3(0.4f, 0f, -1f));
			return snowmobile;
		}

		static void Trail(string name, Transform parent, Vector3 localPosition)
		{
			GameObject go = CharacterPrefabs.Part(name, parent, localPosition);
			go.AddComponent<VehicleTrailTarget>().trail = CharacterPrefabs.Particles("Trail", go.transform);
		}

		[PrefabBuilder("Character/Jetpack/Basic")]
		[PrefabBuilder("Character/Jetpack/Turbo")]
		[PrefabBuilder("Character/Jetpack/BasicJetpack")]
		static GameObject JetpackPrefab()
		{
			return Jetpack<VehicleJetpack>("Jetpack", VehicleType.Jetpack).gameObject;
		}

		/// <summary>
		/// The mob missions' timed bomb (VehicleSkinIds.BOMB_JETPACK_SKIN_ID): a jetpack that does
		/// not fly, with the black, green and red lights it blinks.
		/// </summary>
		[PrefabBuilder("Character/Jetpack/BombJetpack")]
		static GameObject BombJetpackPrefab()
		{
			VehicleJetpackBomb bomb = Jetpack<VehicleJetpackBomb>("BombJetpack", VehicleType.JetpackBomb);
			bomb.allowBraking = true;
			bomb.blackLight = CharacterPrefabs.MeshPart("BlackLight", bomb.transform).gameObject;
			bomb.greenLight = CharacterPrefabs.MeshPart("GreenLight", bomb.transform).gameObject;
			bomb.redLight = CharacterPrefabs.MeshPart("RedLight", bomb.transform).gameObject;
			bomb.redLight.SetActive(false);
			bomb.blackLight.SetActive(false);
			return bomb.gameObject;
		}

		/// <summary>The jetpack: two thrusts with their particles, two rotors and the light.</summary>
		public static T Jetpack<T>(string name, VehicleType type) where T : VehicleJetpack
		{
			Collider collider;
			T jetpack = Shape<T>(name, type, Vector3.zero, out collider);
			collider.enabled = false;
			Transform root = jetpack.transform;
			jetpack.allowStomping = true;
			jetpack.fuelConsumptionRate = 10f;
			// more than the rider's gravity (80), so that the jetpack climbs
			jetpack.flyAcceleration = 100f;

			jetpack.thrusts = new GameObject[2];
			jetpack.particleSystems = new ParticleSystem[2];
			jetpack.rotors = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				float side = i == 0 ? -0.2f : 0.2f;
				jetpack.thrusts[i] = CharacterPrefabs.MeshPart("Thrust" + (i + 1), root).gameObject;
				jetpack.thrusts[i].transform.localPosition = new Vector3(side, -0.4f, 0f);
				jetpack.particleSystems[i] = CharacterPrefabs.Particles("Smoke", jetpack.thrusts[i].transform);
				jetpack.rotors[i] = CharacterPrefabs.MeshPart("Rotor" + (i + 1), root).gameObject;
				jetpack.rotors[i].transform.localPosition = new Vector3(side, 0f, 0f);
			}
			GameObject light = CharacterPrefabs.Part("JetpackLight", root, new Vector3(0f, -0.5f, 0f));
			jetpack.jetpackLight = light.AddComponent<Light>();
			return jetpack;
		}

		[PrefabBuilder("Character/Bird/Crow")]
		[PrefabBuilder("Character/Bird/Eagle")]
		[PrefabBuilder("Character/Bird/Dragon")]
		[PrefabBuilder("Character/Bird/Bird")]
		static GameObject BirdPrefab()
		{
			return Bird("Bird").gameObject;
		}

		/// <summary>
		/// The bird: the flight clips on its Animation (flying to the player, flying away), the
		/// model's animator with the flap parameters, and the sample object whose distances the
		/// flight clips drive (blank clips don't, so it keeps its place beside the track).
		/// </summary>
		public static VehicleBird Bird(string name)
		{
			Collider collider;
			VehicleBird bird = Shape<VehicleBird>(name, VehicleType.Bird, new Vector3(0f, 2.5f, 0f), out collider);
			Transform root = bird.transform;
			bird.allowStomping = true;
			bird.fuelConsumptionRate = 10f;
			bird.avatarHanging = true;
			bird.birdAnimator = bird.vehicleModel.AddComponent<Animator>();
			bird.birdAnimator.runtimeAnimatorController = CharacterPrefabs.Controller(name);

			bird.flyToPlayerAnimationClip = Clip(name + "_FlyToPlayer", 6f);
			bird.flyAwayAnimationClip = Clip(name + "_FlyAway", 4f);
			Animation flight = root.gameObject.AddComponent<Animation>();
			flight.AddClip(bird.flyToPlayerAnimationClip, bird.flyToPlayerAnimationClip.name);
			flight.AddClip(bird.flyAwayAnimationClip, bird.flyAwayAnimationClip.name);
			flight.playAutomatically = false;
			bird.flyAnimation = flight;

			GameObject sample = CharacterPrefabs.Part("AnimationSample", root);
			bird.birdAnimationSample = sample.AddComponent<VehicleBirdAnimationSample>();
			bird.birdAnimationSample.lateralDistance = 8f;
			bird.birdAnimationSample.forwardDistance = 20f;
			bird.birdAnimationSample.heightDistance = 6f;
			return bird;
		}

		static AnimationClip Clip(string name, float length)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = length;
			clip.wrapMode = WrapMode.Once;
			return clip;
		}

		[PrefabBuilder("Character/Snowball/Snowball")]
		static GameObject SnowballPrefab()
		{
			return Snowball("Snowball").gameObject;
		}

		/// <summary>The snowball: the ball (the first renderer, whose height is its radius), its trail and splash.</summary>
		public static VehicleSnowball Snowball(string name)
		{
			Collider collider;
			VehicleSnowball snowball = Shape<VehicleSnowball>(name, VehicleType.Snowball, Vector3.zero, out collider);
			collider.enabled = false;
			snowball.maxDamageResistance = 1;
			snowball.fuelConsumptionRate = 10f;
			snowball.gameObject.AddComponent<VehicleSnowballEffects>();

			GameObject trail = CharacterPrefabs.Part("SnowTrail", snowball.transform);
			snowball.trailTarget = trail.AddComponent<SnowTrailTarget>();
			snowball.trailTarget.trail = CharacterPrefabs.Particles("Trail", trail.transform);
			return snowball;
		}
	}
}
