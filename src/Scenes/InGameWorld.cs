/*
 * The world side of the InGame scene: the game's logic and the managers GameLogic.Reset and the
 * run call (track with its generators, item factory, pool and item placers, pickups, power-ups,
 * weathers, wind, lighting, fog, sun, lightning, the reaper, NPCs, birds, air things, ghosts,
 * versus and mob runs, difficulty, vehicles, decorations, particles, screen splats, tree shaker),
 * the cameras (the follow camera with its shake and weather effects, and the intro's camera) and
 * the rider (CharBuilder and CharHelper). The prefabs the managers instantiate (reaper,
 * lightning, screen splat) are built here as blank objects kept inactive under "Prefabs".
 */
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// Static builder whose only state is EarlyStart; Build is its single public entry point, and
	/// every other method here is one step that Build calls.
	/// </summary>
	public static class InGameWorld
	{
		/// <summary>The run's early start manager, whose transition the HUD gives it.</summary>
		internal static EarlyStartManager EarlyStart;

		/// <summary>
		/// Builds the world in a fixed order and returns the main camera that Cameras configured.
		/// Track must run before Managers, because Managers reads factory.powerups, which
		/// ItemPrefabs.Fill sets. CreatePlayer runs only after the managers, weather, cameras and
		/// lighting all exist. The prefabs root is switched off last, after every builder has
		/// parented its prefab under it.
		/// </summary>
		public static Camera Build()
		{
			// Shared root handed to every prefab builder below. It stays active while they run and
			// is deactivated only at the end of Build.
			Transform prefabs = new GameObject("Prefabs").transform;

			new GameObject("GameLogic").AddComponent<GameLogic>();

			// The rider: CharBuilder first, then the objects its build reads.
			CharacterPrefabs.CreateCharBuilder();
			new GameObject("AccessoryManager").AddComponent<AccessoryManager>();
			new GameObject("VehicleFactory").AddComponent<VehicleFactory>();

			// The factory is returned so that Managers can decide from its power-up list whether
			// the power-up spawner runs.
			ItemFactory factory = Track(prefabs);
			Managers(prefabs, factory);
			Weather();
			Camera camera = Cameras();
			Lighting();

			CharacterPrefabs.CreatePlayer();
			// Deactivating the root hides every prefab beneath it at once. The item, reaper,
			// lightning, meteor, splat and ghost-arrow templates stay in the scene, but their
			// components get no Update calls while the root is inactive.
			prefabs.gameObject.SetActive(false);
			return camera;
		}

		static ItemFactory Track(Transform prefabs)
		{
			// TrackManager adds its generators (default, tutorial, introduction) itself.
			GameObject track = new GameObject("TrackManager");
			track.AddComponent<TrackManager>();
			new GameObject("PoolManager").AddComponent<PoolManager>();
			ItemPool pool = new GameObject("ItemPool").AddComponent<ItemPool>();
			// The pre-instantiation list is set to an empty array rather than left null.
			pool.preInstantiationInfo = new ItemPoolPreInstantiationInfo[0];
			ItemFactory factory = new GameObject("ItemFactory").AddComponent<ItemFactory>();
			// Fill parents every item prefab under the same root and sets factory.powerups to four
			// vehicle power-ups, so the check in Managers finds a non-empty list.
			ItemPrefabs.Fill(factory, prefabs);
			new GameObject("PickupSpawnerManager").AddComponent<PickupSpawnerManager>();

			// The item placers are children of their manager, which collects them on waking.
			GameObject placers = new GameObject("ItemPlacerManager");
			placers.AddComponent<ItemPlacerManager>();
			ItemPlacerTraps traps = SceneParts.Child(placers.transform, "Traps", Vector3.zero).AddComponent<ItemPlacerTraps>();
			// The capitalized ids match the capitalized bear and jaw entries that Fill registers
			// alongside the lowercase ones.
			traps.itemIds = new string[] { "TrapBear", "TrapJaw", "SpikeLog", "TrapPendulum" };
			// Of the placers given a separation, traps are spaced closest at 60 m, then breakables
			// at 80 m and nitros at 150 m.
			traps.averageItemSeparationMeters = 60f;
			ItemPlacerBreakables breakables = SceneParts.Child(placers.transform, "Breakables", Vector3.zero).AddComponent<ItemPlacerBreakables>();
			breakables.itemIds = new string[0];
			breakables.averageItemSeparationMeters = 80f;
			breakables.maxItemsInGroup = 3;
			ItemPlacerNitros nitros = SceneParts.Child(placers.transform, "Nitros", Vector3.zero).AddComponent<ItemPlacerNitros>();
			nitros.itemIds = new string[0];
			nitros.averageItemSeparationMeters = 150f;
			ItemPlacerBoundaryMarkers markers = SceneParts.Child(placers.transform, "BoundaryMarkers", Vector3.zero).AddComponent<ItemPlacerBoundaryMarkers>();
			markers.itemIds = new string[0];
			markers.itemIdsSequence = new string[0];

			DecorationManager decorations = new GameObject("DecorationManager").AddComponent<DecorationManager>();
			// Decorations builds five decoration prefabs under the same root: two for hills, one
			// for the track edge, one for walls and one for ceilings.
			decorations.decorationPrefabs = ItemPrefabs.Decorations(prefabs);
			return factory;
		}

		static void Managers(Transform prefabs, ItemFactory factory)
		{
			PowerUpManager powerUps = new GameObject("PowerUpManager").AddComponent<PowerUpManager>();
			// The field names give the units: a gap of 15 to 30 seconds and 300 to 600 metres
			// between power-ups. In both pairs the minimum is below the maximum.
			powerUps.minTimeBetweenPowerups = 15f;
			powerUps.maxTimeBetweenPowerups = 30f;
			powerUps.minDistanceBetweenPowerups = 300f;
			powerUps.maxDistanceBetweenPowerups = 600f;
			// With no power-up prefab to pick from, the spawner stays off (it would index an empty list).
			powerUps.enabled = factory.powerups.Length > 0;

			new GameObject("DifficultyParameters").AddComponent<DifficultyParameters>();
			// The NPC prefabs go under the prefabs root as well, so they are deactivated with the
			// rest.
			new GameObject("NpcManager").AddComponent<NpcManager>().npcPrefabs = CharacterPrefabs.NpcPrefabs(prefabs);
			new GameObject("BirdManager").AddComponent<BirdManager>();

			// The air things spawners are children of their manager.
			GameObject air = new GameObject("AirThingsSpawnerManager");
			air.AddComponent<AirThingsSpawnerManager>();
			SceneParts.Child(air.transform, "Coins", Vector3.zero).AddComponent<AirThingsSpawnerCoins>();
			SceneParts.Child(air.transform, "Points", Vector3.zero).AddComponent<AirThingsSpawnerPoints>();
			SceneParts.Child(air.transform, "Fuel", Vector3.zero).AddComponent<AirThingsSpawnerFuel>();

			ReaperManager reaper = new GameObject("ReaperManager").AddComponent<ReaperManager>();
			// The reaper prefab is built and parented under the prefabs root before the manager's
			// field points at it.
			reaper.ReaperPrefab = ReaperPrefab(prefabs);

			GhostManager ghosts = new GameObject("GhostManager").AddComponent<GhostManager>();
			// Three ghost start offsets: two at x = ±1.5 and z = 2, and one centred at z = 4,
			// behind the other two along z.
			ghosts.startPositionOffsets = new Vector3[] { new Vector3(-1.5f, 0f, 2f), new Vector3(1.5f, 0f, 2f), new Vector3(0f, 0f, 4f) };
			// All five rubber-banding parameter objects exist, non-null, before
			// VersusStages.RubberBanding receives the manager.
			ghosts.ghostSpeedVerySlow = new GhostAvatarRubberBandingParameters();
			ghosts.ghostSpeedSlow = new GhostAvatarRubberBandingParameters();
			ghosts.ghostSpeedNormal = new GhostAvatarRubberBandingParameters();
			ghosts.ghostSpeedFast = new GhostAvatarRubberBandingParameters();
			ghosts.ghostSpeedVeryFast = new GhostAvatarRubberBandingParameters();
			VersusStages.RubberBanding(ghosts);
			ghosts.ghostArrowPrefab = CharacterPrefabs.GhostArrowPrefab();
			// Reparenting the ghost arrow under the prefabs root puts it among the objects
			// deactivated at the end of Build.
			ghosts.ghostArrowPrefab.transform.parent = prefabs;
			new GameObject("GhostRecorder").AddComponent<GhostRecorder>();

			new GameObject("VersusManager").AddComponent<VersusManager>();
			new GameObject("MobMissionManager").AddComponent<MobMissionManager>();
			new GameObject("GameModeManager").AddComponent<GameModeManager>();
			InGameMissions.Build();
			LevelUpManager levelUp = new GameObject("LevelUpManager").AddComponent<LevelUpManager>();
			// Marks this level-up manager as the in-game one before LevelAchievements.Set receives
			// it.
			levelUp.InGame = true;
			LevelAchievements.Set(levelUp);
			RewardsManager rewards = new GameObject("RewardsManager").AddComponent<RewardsManager>();
			rewards.LevelUpRewards = LevelUpRewards.List();
			// What the mystery box at the end of a run may hold.
			rewards.MysteryBoxRewards = new RewardsManager.Reward[]
			{
				new RewardsManager.Reward(RewardsManager.RewardType.Skullies, "Rewards", "Skullies", 500),
				new RewardsManager.Reward(RewardsManager.RewardType.Bucks, "Rewards", "Bucks", 1),
				new RewardsManager.Reward(RewardsManager.RewardType.ExtraLife, "Rewards", "ExtraLife", 1),
				new RewardsManager.Reward(RewardsManager.RewardType.Shield, "Rewards", "Shield", 1),
				new RewardsManager.Reward(RewardsManager.RewardType.Clover, "Rewards", "Clover", 1),
				new RewardsManager.Reward(RewardsManager.RewardType.SafetySpring, "Rewards", "SafetySpring", 1)
			};
			// Kept in the static field so that code outside this method can reach the same
			// instance later.
			EarlyStart = new GameObject("EarlyStartManager").AddComponent<EarlyStartManager>();
			new GameObject("PauseManager").AddComponent<PauseManager>();
			new GameObject("HudVisibilityManager").AddComponent<HudVisibilityManager>();

			new GameObject("InGameMusicMgr").AddComponent<InGameMusicMgr>();
			SceneParts.Sounds<SoundListInGame>(typeof(SndIdInGame));

			ScreenSplatManager splats = new GameObject("ScreenSplatManager").AddComponent<ScreenSplatManager>();
			GameObject splat = new GameObject("ScreenSplat");
			splat.transform.parent = prefabs;
			// The splat prefab is a plain object under the prefabs root. Its ScreenSplat script is
			// what the manager holds, and the mesh child made below becomes childMesh.
			splats.splatPrefab = splat.AddComponent<ScreenSplat>();
			splats.splatPrefab.childMesh = CharacterPrefabs.MeshPart("Mesh", splat.transform).gameObject;

			ParticleSystemManager particles = new GameObject("ParticleSystemManager").AddComponent<ParticleSystemManager>();
			// Particles creates each effect as a child of the manager's own object, which stays
			// active, unlike the prefabs root.
			Particles(particles);

			new GameObject("TreeShaker").AddComponent<TreeShaker>();

			LightningPool lightning = new GameObject("LightningPool").AddComponent<LightningPool>();
			lightning.lightningPrefab = LightningPrefab(prefabs);
			// A white base tint is set for the lightning pool's characters.
			lightning.characterBaseTint = Color.white;

			// one falling meteor for each kind a shower sends: plain, leaving a rock, leaving a rock that explodes near the rider
			MeteorPool meteors = new GameObject("MeteorPool").AddComponent<MeteorPool>();
			// Three separate calls produce three distinct objects, so each array slot is its own
			// prefab, in the order that the comment above lists.
			meteors.meteorPrefabs = new GameObject[] { MeteorPrefab(prefabs), MeteorPrefab(prefabs), MeteorPrefab(prefabs) };
		}

		/// <summary>The reaper: its animator and mesh.</summary>
		static GameObject ReaperPrefab(Transform prefabs)
		{
			GameObject go = new GameObject("Reaper");
			go.transform.parent = prefabs;
			Reaper reaper = go.AddComponent<Reaper>();
			reaper.reaperAnimator = go.AddComponent<Animator>();
			reaper.reaperAnimator.runtimeAnimatorController = CharacterPrefabs.Controller("Reaper");
			CharacterPrefabs.MeshPart("Reaper_Mesh", go.transform);
			return go;
		}

		/// <summary>A lightning bolt: its model, meshes and light, and the trap that electrocutes a rider it lands on (a trigger around its foot).</summary>
		static GameObject LightningPrefab(Transform prefabs)
		{
			GameObject go = new GameObject("Lightning");
			go.transform.parent = prefabs;
			// The bolt sits on the damage layer, the same layer that ItemPrefabs gives its killing
			// traps.
			go.layer = LayerConstants.LAYER_DAMAGE;
			Item trap = go.AddComponent<Item>();
			trap.itemId = "lightning";
			trap.itemType = ItemType.Trap;
			trap.deathType = AvatarDeathType.Electrocuted;
			SphereCollider foot = go.AddComponent<SphereCollider>();
			// The trigger sphere has a radius of 2, centred on the bolt's origin, so it covers a
			// disc 4 units across around the foot.
			foot.radius = 2f;
			foot.isTrigger = true;
			// The foot sphere is the trap's only collider; there are no particle systems.
			trap.colliders = new Collider[] { foot };
			trap.particleSystems = new ParticleSystem[0];
			Lightning lightning = go.AddComponent<Lightning>();
			MeshRenderer model = CharacterPrefabs.MeshPart("Model", go.transform);
			lightning.modelTransform = model.transform;
			lightning.modelMesh = model.GetComponent<MeshFilter>();
			// The mesh list holds one mesh: the one the model's MeshFilter already has.
			lightning.meshes = new Mesh[] { lightning.modelMesh.sharedMesh };
			// The light is a LightProxy on its own child object rather than on the root.
			lightning.lightningLight = CharacterPrefabs.Part("Light", go.transform).AddComponent<LightProxy>();
			return go;
		}

		/// <summary>A falling meteor: its fireball, two tails, light and the point it looks for the ground from.</summary>
		static GameObject MeteorPrefab(Transform prefabs)
		{
			GameObject go = new GameObject("Meteor");
			go.transform.parent = prefabs;
			Meteor meteor = go.AddComponent<Meteor>();
			// Fireball, both tails and the light are separate children, so the Meteor script can
			// move each one by its own transform.
			meteor.fireball = CharacterPrefabs.MeshPart("Fireball", go.transform).transform;
			meteor.innerTail = CharacterPrefabs.Part("InnerTail", go.transform).transform;
			meteor.outsideTail = CharacterPrefabs.Part("OutsideTail", go.transform).transform;
			meteor.meteorLight = CharacterPrefabs.Part("Light", go.transform).AddComponent<LightProxy>();
			meteor.collisionReceiver = go.AddComponent<PlayerCollisionReceiver>();
			return go;
		}

		static void Particles(ParticleSystemManager m)
		{
			// Every effect below is parented to the manager itself, so all of them live in the
			// active hierarchy.
			Transform t = m.transform;
			m.waterSplashParticleSystem = CharacterPrefabs.Particles("WaterSplash", t);
			m.itemDestroyedByAvatarParticleSystem = CharacterPrefabs.Particles("ItemDestroyed", t);
			m.snowSplashParticleSystem = CharacterPrefabs.Particles("SnowSplash", t);
			m.mediumSnowSplashParticleSystem = CharacterPrefabs.Particles("MediumSnowSplash", t);
			m.bigSnowSplashParticleSystem = CharacterPrefabs.Particles("BigSnowSplash", t);
			m.smallSnowPuffParticleSystem = CharacterPrefabs.Particles("SmallSnowPuff", t);
			m.hitWallParticleSystem = CharacterPrefabs.Particles("HitWall", t);
			// Unlike the other entries, this one is a plain part used as a container, not a
			// particle system.
			m.trapGorePartContainer = CharacterPrefabs.Part("TrapGoreParts", t);
			m.bloodExplosion = CharacterPrefabs.Particles("BloodExplosion", t);
			m.deathImpact = CharacterPrefabs.Particles("DeathImpact", t);
			m.lightningSparks = CharacterPrefabs.Particles("LightningSparks", t);
			m.electrocutionSparks = CharacterPrefabs.Particles("ElectrocutionSparks", t);
			m.shieldEffect = CharacterPrefabs.Particles("ShieldEffect", t);
			m.luckyBreakEffect = CharacterPrefabs.Particles("LuckyBreak", t);
			m.npcShootEffect = CharacterPrefabs.Particles("NpcShoot", t);
			m.npcWarningEffect = CharacterPrefabs.Particles("NpcWarning", t);
			m.grindingParticles = CharacterPrefabs.Particles("Grinding", t);
			m.railParticles = CharacterPrefabs.Particles("Rail", t);
			m.sideImpactParticles = CharacterPrefabs.Particles("SideImpact", t);
			m.treeShakeSnowParticles = CharacterPrefabs.Particles("TreeShakeSnow", t);
			m.explosionEffect = CharacterPrefabs.Particles("Explosion", t);
			m.vehicleSmoke = CharacterPrefabs.Particles("VehicleSmoke", t);
			m.npcDestroyed = CharacterPrefabs.Particles("NpcDestroyed", t);
			m.genericShockwave = CharacterPrefabs.Particles("GenericShockwave", t);
			// The safety spring effect is a SafetySpring component on its own child rather than a
			// particle system.
			m.safetySpringEffect = CharacterPrefabs.Part("SafetySpring", t).AddComponent<SafetySpring>();
		}

		/// <summary>The weathers (children of their manager) and the wind.</summary>
		static void Weather()
		{
			GameObject go = new GameObject("WeatherManager");
			WeatherManager manager = go.AddComponent<WeatherManager>();
			// A new weather is picked 30 to 60 seconds after the last, going by the field names.
			manager.minTimeBetweenWeathers = 30f;
			manager.maxTimeBetweenWeathers = 60f;

			WeatherBlizzard blizzard = SceneParts.Child(go.transform, "Blizzard", Vector3.zero).AddComponent<WeatherBlizzard>();
			blizzard.weatherType = WeatherType.Blizzard;
			blizzard.weatherColor = new Color(0.8f, 0.85f, 1f);
			blizzard.snowMaterials = new Material[0];
			// Three levels, each with shorter fog distances. Level 0 gets far 100 and near 20,
			// level 1 gets 75 and 15, and level 2 gets 50 and 10.
			blizzard.parametersPerLevel = new BlizzardParametersPerLevel[3];
			for (int i = 0; i < 3; i++)
			{
				blizzard.parametersPerLevel[i] = new BlizzardParametersPerLevel();
				blizzard.parametersPerLevel[i].farDistance = 100f - i * 25f;
				blizzard.parametersPerLevel[i].nearDistance = 20f - i * 5f;
			}

			WeatherLightning lightning = SceneParts.Child(go.transform, "Lightning", Vector3.zero).AddComponent<WeatherLightning>();
			lightning.weatherType = WeatherType.Lightning;
			lightning.meteorStormVortex = CharacterPrefabs.Part("Vortex", lightning.transform);
			lightning.vortexMesh = CharacterPrefabs.MeshPart("VortexMesh", lightning.meteorStormVortex.transform).gameObject;
			// The vortex and its mesh are created switched off and stay hidden until the weather
			// turns them on.
			lightning.meteorStormVortex.SetActive(false);
			lightning.parametersPerLevel = new LightningParametersPerLevel[3];
			// Level 0 keeps the bolts still and waits 1 to 2 seconds between them. Level 1 moves
			// them with 0.75 to 1.5 seconds between, and level 2 moves them with 0.5 to 1 second
			// between.
			for (int i = 0; i < 3; i++)
			{
				lightning.parametersPerLevel[i] = new LightningParametersPerLevel();
				lightning.parametersPerLevel[i].moveLightning = i > 0;
				lightning.parametersPerLevel[i].minTimeBetweenLightnings = 1f - i * 0.25f;
				lightning.parametersPerLevel[i].maxTimeBetweenLightnings = 2f - i * 0.5f;
			}

			WeatherMeteorShower meteors = SceneParts.Child(go.transform, "MeteorShower", Vector3.zero).AddComponent<WeatherMeteorShower>();
			meteors.weatherType = WeatherType.Meteor;
			meteors.meteorStormVortex = CharacterPrefabs.Part("Vortex", meteors.transform);
			meteors.vortexMesh = CharacterPrefabs.MeshPart("VortexMesh", meteors.meteorStormVortex.transform).gameObject;
			meteors.meteorStormVortex.SetActive(false);
			meteors.parametersPerLevel = new MeteorShowerParametersPerLevel[3];
			// Level 0 leaves no rock. Level 1 leaves a meteor item. Level 2 also makes that item
			// explode when the rider comes near, matching the three kinds in MeteorPool.
			for (int i = 0; i < 3; i++)
			{
				meteors.parametersPerLevel[i] = new MeteorShowerParametersPerLevel();
				meteors.parametersPerLevel[i].createMeteorItem = i > 0;
				meteors.parametersPerLevel[i].meteorItemExplodesWhenPlayerNear = i > 1;
			}

			// The weathers array holds all three in this order: blizzard, lightning, meteor
			// shower.
			manager.weathers = new Weather[] { blizzard, lightning, meteors };
			new GameObject("WindManager").AddComponent<WindManager>();
		}

		/// <summary>The follow camera with its shake and weather effects, and the intro's camera.</summary>
		static Camera Cameras()
		{
			Camera camera = SceneParts.MainCamera();
			// A 60° vertical view with a 0.3 near plane and a 400 far plane. Anything more than
			// 400 units from the camera is not drawn.
			camera.fieldOfView = 60f;
			camera.nearClipPlane = 0.3f;
			camera.farClipPlane = 400f;
			GameObject go = camera.gameObject;
			go.AddComponent<CameraFollowPlayer>();
			go.AddComponent<CameraShakeEffects>();
			CameraWeatherEffects weather = go.AddComponent<CameraWeatherEffects>();
			weather.snowfall.snow = CharacterPrefabs.Particles("Snow", go.transform);
			weather.snowfall.rainfall = CharacterPrefabs.Particles("Rainfall", go.transform);
			weather.snowfall.ashes = CharacterPrefabs.Particles("Ashes", go.transform);
			GameObject blizzard = CharacterPrefabs.Part("Blizzard", go.transform);
			weather.blizzard = blizzard.AddComponent<BlizzardParticles>();
			weather.blizzard.particles = CharacterPrefabs.Particles("Particles", blizzard.transform);

			// The flash overlay: a quad in front of the camera, whose renderer FlashFX shows.
			MeshRenderer flash = CharacterPrefabs.MeshPart("FlashFX", go.transform);
			// The quad sits 0.5 in front of the camera. That is past the 0.3 near plane, so it is
			// drawn rather than clipped.
			flash.transform.localPosition = new Vector3(0f, 0f, 0.5f);
			flash.gameObject.AddComponent<FlashFX>();
			return camera;
		}

		/// <summary>Lighting, fog and the sun.</summary>
		static void Lighting()
		{
			LightingManager lighting = new GameObject("LightingManager").AddComponent<LightingManager>();
			// The skybox and the single terrain material are blank materials from
			// CharacterPrefabs. The tinted and trap lists are empty arrays, not null.
			lighting.skyboxMaterial = CharacterPrefabs.Blank("Skybox");
			lighting.tintedMaterials = new Material[0];
			lighting.terrainMaterials = new Material[] { CharacterPrefabs.Blank("Terrain") };
			lighting.trapsMaterials = new Material[0];
			new GameObject("FogShaderManager").AddComponent<FogShaderManager>();
			SurfaceLightingManager surfaces = new GameObject("SurfaceLightingManager").AddComponent<SurfaceLightingManager>();
			// The surface lighting manager starts with an empty list of shader replacements.
			surfaces.parameters = new System.Collections.Generic.List<SurfaceLightingManager.ShaderReplacement>();

			GameObject sun = new GameObject("Sun");
			// Pitch 50° and yaw -30° make the directional sun shine down at 50° from the horizon,
			// turned 30° about the vertical axis.
			sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
			Light light = sun.AddComponent<Light>();
			light.type = LightType.Directional;
			// SunCycleManager receives the same Light that was just made directional, so it drives
			// this sun.
			sun.AddComponent<SunCycleManager>().sun = light;
		}
	}
}
