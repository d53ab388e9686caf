/*
 * The versus stages as scene data. Fill gives a VersusListManager its lists: three single player
 * stages (stage numbers 1 to 3, against 1, 2 and 3 ghosts, each with a requirement, a reward for
 * the first win and one for a replay) and the multiplayer races, one for each vehicle the
 * multiplayer menu offers (none, snowmobile, jetpack) and each difficulty (easy, normal, hard),
 * as GetMultiplayerByVehicleAndDifficulty looks them up. Each stage is a component on its own
 * child of the manager's object. A scene builder calls Fill right after adding the manager,
 * before its Awake sorts the single player list. A single player stage's ghosts follow the
 * recordings in Resources/GhostRecordings/<the stage's id>/: races run on that stage's track (its
 * seed, length, vehicle and weather) and recorded as GhostRecorder records a versus match. A
 * sample keeps its place by chunk and the distance within it, so a ghost keeps to the road of
 * another track too: stage 1's was recorded on the track of seed 3, where a rider who does not
 * steer now meets traps.
 * RubberBanding gives the GhostManager its speeds, FinishLine the item factory the finish line.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	public static class VersusStages
	{
		/// <summary>The traps a versus track may place (the track's filter of the trap placer's ids).</summary>
		private static readonly string[] TRAPS = { "TrapBear", "TrapJaw", "SpikeLog", "TrapPendulum" };

		public static void Fill(VersusListManager manager)
		{
			VersusSinglePlayerData stage1 = SinglePlayer(manager, 1, VersusRequirementType.PlayerLevel, 0);
			stage1.track = Track(1, 400, VehicleType.None, WeatherType.None, 0);
			SetReward(stage1.reward1, RewardsManager.RewardType.Bucks, 0, 5);
			SetReward(stage1.reward2, RewardsManager.RewardType.Skullies, 0, 250);
			stage1.ghosts = new GhostAvatarDescription[] { Ghost(2, 4200, 4000, RubberBandingSpeed.SLOW) };

			VersusSinglePlayerData stage2 = SinglePlayer(manager, 2, VersusRequirementType.PlayerLevel, 3);
			stage2.track = Track(12, 500, VehicleType.None, WeatherType.Blizzard, 1);
			SetReward(stage2.reward1, RewardsManager.RewardType.ShopItem, 4001, 1);
			SetReward(stage2.reward2, RewardsManager.RewardType.Skullies, 0, 400);
			stage2.ghosts = new GhostAvatarDescription[] {
				Ghost(3, 4201, 4001, RubberBandingSpeed.SLOW),
				Ghost(4, 4202, 4002, RubberBandingSpeed.NORMAL)
			};

			VersusSinglePlayerData stage3 = SinglePlayer(manager, 3, VersusRequirementType.SnowmobileLevel, 1);
			stage3.track = Track(23, 600, VehicleType.Snowmobile, WeatherType.Lightning, 1);
			SetReward(stage3.reward1, RewardsManager.RewardType.Scarf, 4301, 1);
			SetReward(stage3.reward2, RewardsManager.RewardType.Bucks, 0, 2);
			stage3.ghosts = new GhostAvatarDescription[] {
				Ghost(5, 4200, 4000, RubberBandingSpeed.NORMAL),
				Ghost(6, 4201, 4002, RubberBandingSpeed.NORMAL),
				Ghost(7, 4202, 4003, RubberBandingSpeed.FAST)
			};

			manager.singlePlayerVersus = new VersusSinglePlayerData[] { stage1, stage2, stage3 };

			// Harder races are longer, with traps closer together; the hard ones have a blizzard.
			VehicleType[] vehicles = { VehicleType.None, VehicleType.Snowmobile, VehicleType.Jetpack };
			DifficultyType[] difficulties = { DifficultyType.Easy, DifficultyType.Normal, DifficultyType.Hard };
			List<VersusMultiplayerData> races = new List<VersusMultiplayerData>();
			for (int v = 0; v < vehicles.Length; v++)
			{
				for (int d = 0; d < difficulties.Length; d++)
				{
					string id = "versus_mp_" + (vehicles[v] == VehicleType.None ? "snowboard" : vehicles[v].ToString().ToLowerInvariant()) + "_" + difficulties[d].ToString().ToLowerInvariant();
					VersusMultiplayerData race = Add<VersusMultiplayerData>(manager, id, VersusRequirementType.PlayerLevel, 0);
					race.difficulty = difficulties[d];
					race.track = Track(1000 + v * 10 + d, 1500 + d * 500, vehicles[v], d == 2 ? WeatherType.Blizzard : WeatherType.None, d == 2 ? 1 : 0);
					race.trapsPlacer.averageSeparationMeters = 30 - d * 8;
					SetReward(race.reward1, RewardsManager.RewardType.Skullies, 0, 100 * (d + 1));
					SetReward(race.reward2, RewardsManager.RewardType.Skullies, 0, 50 * (d + 1));
					races.Add(race);
				}
			}
			manager.multiPlayerVersus = races.ToArray();
		}

		/// <summary>
		/// The ghosts' rubber banding by RubberBandingSpeed: how much faster or slower than its
		/// recording a ghost plays at the start, ahead of the player and behind (close, near, far).
		/// </summary>
		public static void RubberBanding(GhostManager ghosts)
		{
			ghosts.ghostSpeedVerySlow = Speed(0.9f, 0.7f, 0.6f, 0.5f, 0.9f, 1f, 1.1f);
			ghosts.ghostSpeedSlow = Speed(1f, 0.85f, 0.75f, 0.6f, 1f, 1.1f, 1.25f);
			ghosts.ghostSpeedNormal = Speed(1.25f, 0.9f, 0.75f, 0.5f, 1.1f, 1.25f, 1.5f);
			ghosts.ghostSpeedFast = Speed(1.3f, 1f, 0.9f, 0.75f, 1.2f, 1.35f, 1.6f);
			ghosts.ghostSpeedVeryFast = Speed(1.4f, 1.05f, 0.95f, 0.8f, 1.3f, 1.5f, 1.75f);
		}

		static GhostAvatarRubberBandingParameters Speed(float startup, float closeAhead, float nearAhead, float farAhead, float closeBehind, float nearBehind, float farBehind)
		{
			GhostAvatarRubberBandingParameters p = new GhostAvatarRubberBandingParameters();
			p.startupSpeedMultiplier = startup;
			p.closeAheadSpeedMultiplier = closeAhead;
			p.nearAheadSpeedMultiplier = nearAhead;
			p.farAheadSpeedMultiplier = farAhead;
			p.closeBehindSpeedMultiplier = closeBehind;
			p.nearBehindSpeedMultiplier = nearBehind;
			p.farBehindSpeedMultiplier = farBehind;
			return p;
		}

		/// <summary>The finish line: a trigger across the whole track, its renderers hidden while playing.</summary>
		public static GameObject FinishLine(string id, Transform parent)
		{
			GameObject go = new GameObject(id);
			go.transform.parent = parent;
			ItemVersusEnd item = go.AddComponent<ItemVersusEnd>();
			item.itemId = id;
			item.itemType = ItemType.Default;
			item.particleSystems = new ParticleSystem[0];
			CharacterPrefabs.MeshPart(id + "_Mesh", go.transform);
			go.layer = LayerConstants.LAYER_PICKUPS;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(60f, 30f, 2f);
			box.center = new Vector3(0f, 10f, 0f);
			box.isTrigger = true;
			item.colliders = new Collider[] { box };
			return go;
		}

		private static VersusSinglePlayerData SinglePlayer(VersusListManager manager, int stageNumber, VersusRequirementType requirement, int value)
		{
			VersusSinglePlayerData stage = Add<VersusSinglePlayerData>(manager, "versus_sp_stage" + stageNumber, requirement, value);
			stage.stageNumber = stageNumber;
			return stage;
		}

		/// <summary>A versus on a new child of the manager's object, with its requirement and every placer's defaults.</summary>
		private static T Add<T>(VersusListManager manager, string id, VersusRequirementType requirement, int value) where T : VersusData
		{
			GameObject go = new GameObject(id);
			go.transform.parent = manager.transform;
			T versus = go.AddComponent<T>();
			versus.id = id;
			versus.requirements = new VersusRequirementsData();
			versus.requirements.requirement = requirement;
			versus.requirements.value = value;
			versus.reward1 = new VersusRewardData();
			versus.reward2 = new VersusRewardData();
			versus.boundaryMarkersPlacer = new VersusBoundaryMarkersPlacerData();
			versus.trapsPlacer = new VersusTrapsPlacerData();
			versus.trapsBundlePlacerTrack = new VersusTrapsBundlePlacerTrackData();
			versus.trapsBundlePacerCaveWall = new VersusTrapsBundlePlacerCaveWallData();
			versus.trapsBundlePacerCaveCeiling = new VersusTrapsBundlePlacerCaveCeilingData();
			versus.nitrosPlacer = new VersusNitrosPlacerData();
			return versus;
		}

		private static VersusTrackData Track(int seed, int length, VehicleType vehicle, WeatherType weather, int weatherLevel)
		{
			VersusTrackData track = new VersusTrackData();
			track.seed = seed;
			track.length = length;
			track.finalPositionOffset = 50;
			track.itemsIds = TRAPS;
			track.itemsTrackBundlesIds = new string[0];
			track.itemsCaveWallBundlesIds = new string[0];
			track.itemsCaveCeilingBundlesIds = new string[0];
			track.vehicle = vehicle;
			track.weather = weather;
			track.weatherLevel = weatherLevel;
			return track;
		}

		private static void SetReward(VersusRewardData reward, RewardsManager.RewardType type, int itemId, int amount)
		{
			reward.rewardType = type;
			reward.itemId = itemId;
			reward.amount = amount;
		}

		/// <summary>A ghost: a rider of the shop with a hat and a board, the first snowmobile and jetpack, as fast behind the player as ahead.</summary>
		private static GhostAvatarDescription Ghost(int characterId, int hat, int snowboard, RubberBandingSpeed speed)
		{
			GhostAvatarDescription ghost = new GhostAvatarDescription();
			ghost.characterId = characterId;
			ghost.hat = hat;
			ghost.snowboard = snowboard;
			ghost.snowmobile = 4500;
			ghost.jetpack = 4100;
			ghost.speedBehindPlayer = speed;
			ghost.speedAheadPlayer = speed;
			return ghost;
		}
	}
}
