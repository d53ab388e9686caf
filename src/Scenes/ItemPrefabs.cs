/*
 * The track items' prefabs, with blank art, in the lists the ItemFactory indexes by item id:
 * obstacles (trees, rocks, stalagmites), traps (bear, jaw, saw, penguin, eskimo, meteors), platforms,
 * rails, breakables, accelerators, portal entrances and exits, the pickups the spawners name (skullies, bucks,
 * mystery boxes, shields, lives, warps, points, treasure, fuel and the air spawners) and the vehicle
 * power-ups. One builder per kind of item; the list builders call them with each item's id and keep
 * the results inactive under the scene's "Prefabs" object, whence the item pool clones them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	public static class ItemPrefabs
	{
		/// <summary>Fills the factory's lists; the prefabs go under parent (kept inactive).</summary>
		public static void Fill(ItemFactory factory, Transform parent)
		{
			factory.obstacles = new GameObject[]
			{
				Obstacle("tree", new Vector3(1f, 6f, 1f), ItemGoreType.Woody, parent),
				Obstacle("stalagmite", new Vector3(1.5f, 4f, 1.5f), ItemGoreType.Spiky, parent)
			};
			factory.rocks = new GameObject[]
			{
				Obstacle("rock", new Vector3(2f, 1.5f, 2f), ItemGoreType.None, parent)
			};
			factory.traps = new GameObject[]
			{
				TrapBear("trapBear", parent),
				TrapBear("TrapBear", parent),
				TrapJaw("trapJaw", parent),
				TrapJaw("TrapJaw", parent),
				TrapSaw("trapSaw", parent),
				Penguin("penguin", parent),
				EskimoSpear("eskimoSpear", parent),
				Meteor("meteor", false, parent),
				Meteor("meteor2", true, parent)
			};
			factory.platforms = new GameObject[]
			{
				Platform("platform", parent)
			};
			factory.rails = new GameObject[]
			{
				Rail("rail", parent)
			};
			factory.misc = new GameObject[]
			{
				Breakable("breakable", parent),
				Accelerator("accelerator", parent),
				Portal<ItemPortalIntro>("portalIntro", parent),
				Portal<ItemPortalExit>("portalExit", parent),
				ShowTreasureCaveCoins("showTreasureCaveCoins", parent),
				Crater("meteorcrater", parent),
				VersusStages.FinishLine(ItemIds.VERSUS_END, parent)
			};
			factory.pickups = new GameObject[]
			{
				Pickup<ItemSkully>(ItemIds.SKULLY, ItemType.Coin, parent).gameObject,
				Pickup<ItemBuck>("buck", ItemType.Buck, parent).gameObject,
				Pickup<ItemMysteryBox>("mysterybox", ItemType.MysteryBox, parent).gameObject,
				Pickup<ItemShield>("shield", ItemType.Shield, parent).gameObject,
				Pickup<ItemLife>("Life", ItemType.Life, parent).gameObject,
				Pickup<ItemFuel>("fuel", ItemType.Default, parent).gameObject,
				Points("points100", 100, parent),
				Points("points250", 250, parent),
				Points("points500", 500, parent),
				Warp("warp", parent),
				Spawner<ItemSpawnerSkully>("skullyspawner", ItemIds.SKULLY, parent),
				PointsSpawner("pointsspawner", parent)
			};
			factory.treasure = new GameObject[]
			{
				Treasure("treasure", parent)
			};
			factory.powerups = new GameObject[]
			{
				PowerUp("powerupBird", VehicleType.Bird, parent),
				PowerUp("powerupSnowmobile", VehicleType.Snowmobile, parent),
				PowerUp("powerupJetpack", VehicleType.Jetpack, parent),
				PowerUp("powerupSnowball", VehicleType.Snowball, parent)
			};
		}

		#region parts

		/// <summary>
		/// The parts every item has: the Item script with its id and type, no particle systems and
		/// the blank model as a child.
		/// </summary>
		static T Shape<T>(string id, ItemType type, Transform parent, out MeshRenderer model) where T : Item
		{
			GameObject root = new GameObject(id);
			if (parent)
			{
				root.transform.parent = parent;
			}
			T item = root.AddComponent<T>();
			item.itemId = id;
			item.itemType = type;
			item.particleSystems = new ParticleSystem[0];
			item.colliders = new Collider[0];
			model = CharacterPrefabs.MeshPart(id + "_Mesh", root.transform);
			return item;
		}

		/// <summary>A box collider on that object and layer, a trigger or not.</summary>
		static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, int layer, bool trigger)
		{
			go.layer = layer;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.center = center;
			box.isTrigger = trigger;
			return box;
		}

		static BoxCollider BoxPart(string name, Transform parent, Vector3 localPosition, Vector3 size, int layer, bool trigger)
		{
			return Box(CharacterPrefabs.Part(name, parent, localPosition), size, Vector3.zero, layer, trigger);
		}

		/// <summary>A trigger sphere on the item's root, on that layer.</summary>
		static SphereCollider Sphere(GameObject go, float radius, Vector3 center, int layer)
		{
			go.layer = layer;
			SphereCollider sphere = go.AddComponent<SphereCollider>();
			sphere.radius = radius;
			sphere.center = center;
			sphere.isTrigger = true;
			return sphere;
		}

		/// <summary>The receiver the rider's collision broadcaster tests by distance.</summary>
		static PlayerCollisionReceiver Receiver(GameObject go, PlayerCollisionLayer layer, float radius, Vector3 offset)
		{
			PlayerCollisionReceiver receiver = go.GetComponent<PlayerCollisionReceiver>();
			if (receiver == null)
			{
				receiver = go.AddComponent<PlayerCollisionReceiver>();
			}
			receiver.collisionLayer = layer;
			receiver.radius = radius;
			receiver.offset = offset;
			return receiver;
		}

		#endregion

		#region obstacles and traps

		/// <summary>A solid obstacle (tree, rock, stalagmite) the rider crashes into.</summary>
		static GameObject Obstacle(string id, Vector3 size, ItemGoreType gore, Transform parent)
		{
			MeshRenderer model;
			ItemObstacle item = Shape<ItemObstacle>(id, ItemType.Obstacle, parent, out model);
			item.goreType = gore;
			item.deathType = AvatarDeathType.BluntImpact;
			item.spanwerCheckRadius = Mathf.Max(size.x, size.z) * 0.5f;
			item.colliders = new Collider[] { Box(item.gameObject, size, new Vector3(0f, size.y * 0.5f, 0f), LayerConstants.LAYER_DEFAULT, false) };
			return item.gameObject;
		}

		/// <summary>
		/// The bear trap: a plate that springs it (the activating trigger) and the two jaws, solid
		/// on the damage layer, that kill.
		/// </summary>
		static GameObject TrapBear(string id, Transform parent)
		{
			MeshRenderer model;
			ItemTrapBear item = Shape<ItemTrapBear>(id, ItemType.Trap, parent, out model);
			item.deathType = AvatarDeathType.Cut;
			item.goreType = ItemGoreType.Spiky;
			Transform root = item.transform;
			BoxCollider plate = Box(item.gameObject, new Vector3(2f, 0.5f, 2f), new Vector3(0f, 0.25f, 0f), LayerConstants.LAYER_DAMAGE, true);
			BoxCollider a = BoxPart("PartA", root, new Vector3(-0.6f, 0.2f, 0f), new Vector3(0.2f, 0.4f, 2f), LayerConstants.LAYER_DAMAGE, false);
			BoxCollider b = BoxPart("PartB", root, new Vector3(0.6f, 0.2f, 0f), new Vector3(0.2f, 0.4f, 2f), LayerConstants.LAYER_DAMAGE, false);
			CharacterPrefabs.AddMesh(a.gameObject, null);
			CharacterPrefabs.AddMesh(b.gameObject, null);
			item.partA = a.transform;
			item.partB = b.transform;
			item.activatingColliders = new Collider[] { plate };
			item.generatesTriggeredTrapEvent = true;
			item.colliders = new Collider[] { plate, a, b };
			return item.gameObject;
		}

		/// <summary>
		/// The jaw trap: two jaws its animation opens and closes, the killing trigger between them
		/// and the solid borders.
		/// </summary>
		static GameObject TrapJaw(string id, Transform parent)
		{
			MeshRenderer model;
			ItemTrapJaw item = Shape<ItemTrapJaw>(id, ItemType.Trap, parent, out model);
			item.deathType = AvatarDeathType.Cut;
			item.goreType = ItemGoreType.Spiky;
			Transform root = item.transform;
			Animation animation = item.gameObject.AddComponent<Animation>();
			item.openingAnimName = "Jaw_Open";
			item.closingAnimName = "Jaw_Close";
			foreach (string clipName in new string[] { item.openingAnimName, item.closingAnimName })
			{
				AnimationClip clip = new AnimationClip();
				clip.name = clipName;
				clip.length = 0.5f;
				animation.AddClip(clip, clipName);
			}
			animation.playAutomatically = false;
			item.leftJaw = CharacterPrefabs.MeshPart("LeftJaw", root).transform;
			item.rightJaw = CharacterPrefabs.MeshPart("RightJaw", root).transform;
			item.leftJawOpenedXPos = -4f;
			item.rightJawOpenedXPos = 4f;
			BoxCollider kill = Box(item.gameObject, new Vector3(4f, 2f, 1f), new Vector3(0f, 1f, 0f), LayerConstants.LAYER_DAMAGE, true);
			BoxCollider left = BoxPart("LeftBorder", root, new Vector3(-5f, 1f, 0f), new Vector3(1f, 2f, 1f), LayerConstants.LAYER_DEFAULT, false);
			BoxCollider right = BoxPart("RightBorder", root, new Vector3(5f, 1f, 0f), new Vector3(1f, 2f, 1f), LayerConstants.LAYER_DEFAULT, false);
			item.borderColliders = new Collider[] { left, right };
			item.activatingColliders = new Collider[0];
			item.colliders = new Collider[] { kill, left, right };
			return item.gameObject;
		}

		/// <summary>The saw: a blade going to and fro, a killing trigger.</summary>
		static GameObject TrapSaw(string id, Transform parent)
		{
			MeshRenderer model;
			ItemTrapSaw item = Shape<ItemTrapSaw>(id, ItemType.Trap, parent, out model);
			item.deathType = AvatarDeathType.Cut;
			item.goreType = ItemGoreType.Spiky;
			BoxCollider blade = BoxPart("Saw", item.transform, new Vector3(0f, 1f, 0f), new Vector3(0.3f, 2f, 2f), LayerConstants.LAYER_DAMAGE, true);
			CharacterPrefabs.AddMesh(blade.gameObject, null);
			item.saw = blade.transform;
			item.colliders = new Collider[] { blade };
			return item.gameObject;
		}

		/// <summary>The penguin: it wanders, with its animator; touching it kills.</summary>
		static GameObject Penguin(string id, Transform parent)
		{
			MeshRenderer model;
			ItemTrapPenguin item = Shape<ItemTrapPenguin>(id, ItemType.Trap, parent, out model);
			item.deathType = AvatarDeathType.BluntImpact;
			Animator animator = model.gameObject.AddComponent<Animator>();
			animator.runtimeAnimatorController = CharacterPrefabs.Controller("Penguin");
			item.penguinAnimator = item.gameObject.AddComponent<PenguinAnimation>();
			item.penguinAnimator.animator = animator;
			item.colliders = new Collider[] { Box(item.gameObject, new Vector3(1f, 1.5f, 1f), new Vector3(0f, 0.75f, 0f), LayerConstants.LAYER_DAMAGE, true) };
			return item.gameObject;
		}

		/// <summary>The eskimo who throws spears: his body, animator and spear; touching him kills.</summary>
		static GameObject EskimoSpear(string id, Transform parent)
		{
			MeshRenderer model;
			ItemTrapEskimoSpear item = Shape<ItemTrapEskimoSpear>(id, ItemType.Trap, parent, out model);
			item.deathType = AvatarDeathType.Impale;
			item.eskimoTransform = model.transform;
			item.eskimoAnimator = model.gameObject.AddComponent<Animator>();
			item.eskimoAnimator.runtimeAnimatorController = CharacterPrefabs.Controller("Eskimo");
			GameObject spear = CharacterPrefabs.Part("SpearController", item.transform, new Vector3(0f, 1.5f, 0f));
			item.spearController = spear.AddComponent<SpearController>();
			item.spearController.spear = CharacterPrefabs.MeshPart("Spear", spear.transform).transform;
			item.colliders = new Collider[] { Box(item.gameObject, new Vector3(1f, 2f, 1f), new Vector3(0f, 1f, 0f), LayerConstants.LAYER_DAMAGE, true) };
			return item.gameObject;
		}

		/// <summary>A fallen meteor: its rock, which explodes when the rider comes near, and the explosion.</summary>
		static GameObject Meteor(string id, bool animated, Transform parent)
		{
			MeshRenderer model;
			ItemTrapMeteor item = Shape<ItemTrapMeteor>(id, ItemType.Trap, parent, out model);
			item.deathType = AvatarDeathType.Explode;
			item.animated = animated;
			item.meteor = model.gameObject;
			item.meteorTransform = model.transform;
			item.scaleAnimation = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
			item.explosionParticleSystem = CharacterPrefabs.Particles("Explosion", item.transform);
			SphereCollider near = Sphere(item.gameObject, 6f, Vector3.zero, LayerConstants.LAYER_DAMAGE);
			BoxCollider rock = BoxPart("Rock", item.transform, new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f), LayerConstants.LAYER_DAMAGE, true);
			item.activatingColliders = new Collider[] { near };
			item.colliders = new Collider[] { near, rock };
			return item.gameObject;
		}

		#endregion

		#region the rest of the track

		/// <summary>A platform the rider lands and rides on.</summary>
		static GameObject Platform(string id, Transform parent)
		{
			MeshRenderer model;
			ItemPlatform item = Shape<ItemPlatform>(id, ItemType.Platform, parent, out model);
			item.colliders = new Collider[] { Box(item.gameObject, new Vector3(6f, 0.5f, 12f), new Vector3(0f, -0.25f, 0f), LayerConstants.LAYER_PLATFORM, false) };
			return item.gameObject;
		}

		/// <summary>A rail: RailNew builds its mesh and collider from the chunk's path.</summary>
		static GameObject Rail(string id, Transform parent)
		{
			GameObject root = new GameObject(id);
			root.transform.parent = parent;
			root.layer = LayerConstants.LAYER_PLATFORM;
			RailNew rail = root.AddComponent<RailNew>();
			rail.itemId = id;
			rail.itemType = ItemType.Platform;
			rail.particleSystems = new ParticleSystem[0];
			rail.railMaterial = CharacterPrefabs.Blank("Rail");
			CharacterPrefabs.AddMesh(root, rail.railMaterial);
			MeshCollider collider = root.AddComponent<MeshCollider>();
			rail.colliders = new Collider[] { collider };
			return root;
		}

		/// <summary>Something the rider smashes through.</summary>
		static GameObject Breakable(string id, Transform parent)
		{
			MeshRenderer model;
			ItemBreakable item = Shape<ItemBreakable>(id, ItemType.Breakable, parent, out model);
			item.destroyableByAvatar = true;
			item.goreType = ItemGoreType.Woody;
			item.colliders = new Collider[] { Box(item.gameObject, new Vector3(1.5f, 1.5f, 1.5f), new Vector3(0f, 0.75f, 0f), LayerConstants.LAYER_DEFAULT, true) };
			return item.gameObject;
		}

		/// <summary>A speed pad: a trigger, and the cube renderer it lights.</summary>
		static GameObject Accelerator(string id, Transform parent)
		{
			MeshRenderer model;
			ItemAccelerator item = Shape<ItemAccelerator>(id, ItemType.Default, parent, out model);
			item.cubeRenderer = model;
			item.colliders = new Collider[] { Box(item.gameObject, new Vector3(3f, 1f, 3f), new Vector3(0f, 0.5f, 0f), LayerConstants.LAYER_PICKUPS, true) };
			return item.gameObject;
		}

		/// <summary>A portal's entrance (into the treasure cave) or its exit (back to the track): a trigger across the whole track.</summary>
		static GameObject Portal<T>(string id, Transform parent) where T : Item
		{
			MeshRenderer model;
			T item = Shape<T>(id, ItemType.Default, parent, out model);
			item.colliders = new Collider[] { Box(item.gameObject, new Vector3(30f, 30f, 2f), new Vector3(0f, 10f, 0f), LayerConstants.LAYER_PICKUPS, true) };
			return item.gameObject;
		}

		/// <summary>The treasure cave's coin counter shown (the score and mob panels hidden): a portal's trigger that sets it off.</summary>
		static GameObject ShowTreasureCaveCoins(string id, Transform parent)
		{
			ItemShowTreasureCaveCoins item = Portal<ItemShowTreasureCaveCoins>(id, parent).GetComponent<ItemShowTreasureCaveCoins>();
			item.activatingColliders = item.colliders;
			return item.gameObject;
		}

		/// <summary>The crater a meteor leaves: only a model.</summary>
		static GameObject Crater(string id, Transform parent)
		{
			MeshRenderer model;
			Item item = Shape<Item>(id, ItemType.Decoration, parent, out model);
			return item.gameObject;
		}

		#endregion

		#region pickups and power-ups

		/// <summary>
		/// A pickup: its floating model, the receiver the rider's magnet collects by distance and a
		/// trigger on the pickups layer.
		/// </summary>
		static T Pickup<T>(string id, ItemType type, Transform parent) where T : ItemPickup
		{
			MeshRenderer model;
			T item = Shape<T>(id, type, parent, out model);
			model.transform.localPosition = new Vector3(0f, 1f, 0f);
			item.model = model.gameObject;
			item.spawnOffset = Vector3.zero;
			item.playerCollisionReceiver = Receiver(item.gameObject, PlayerCollisionLayer.Pickup, 0.75f, new Vector3(0f, 1f, 0f));
			item.colliders = new Collider[] { Sphere(item.gameObject, 0.75f, new Vector3(0f, 1f, 0f), LayerConstants.LAYER_PICKUPS) };
			return item;
		}

		static GameObject Points(string id, int points, Transform parent)
		{
			ItemPoints item = Pickup<ItemPoints>(id, ItemType.Default, parent);
			item.points = points;
			return item.gameObject;
		}

		static GameObject Treasure(string id, Transform parent)
		{
			ItemTreasure item = Pickup<ItemTreasure>(id, ItemType.Default, parent);
			item.skullies = 10;
			item.skullyLocation = PickupLocationType.Floor;
			return item.gameObject;
		}

		/// <summary>An air spawner: picked up, it lays a trail of that item along the track.</summary>
		static GameObject Spawner<T>(string id, string spawnedId, Transform parent) where T : ItemSpawner
		{
			T item = Pickup<T>(id, ItemType.Default, parent);
			item.itemsProbabilities = new ItemSpawnerProbability[] { new ItemSpawnerProbability() };
			item.itemsProbabilities[0].itemId = spawnedId;
			item.itemsProbabilities[0].probability = 1f;
			return item.gameObject;
		}

		static GameObject PointsSpawner(string id, Transform parent)
		{
			GameObject go = Spawner<ItemSpawnerPoints>(id, ItemIds.ITEM_IDS_POINTS[0], parent);
			ItemSpawnerPoints spawner = go.GetComponent<ItemSpawnerPoints>();
			List<ItemSpawnerProbability> list = new List<ItemSpawnerProbability>();
			foreach (string pointsId in ItemIds.ITEM_IDS_POINTS)
			{
				ItemSpawnerProbability p = new ItemSpawnerProbability();
				p.itemId = pointsId;
				p.probability = 1f / ItemIds.ITEM_IDS_POINTS.Length;
				list.Add(p);
			}
			spawner.itemsProbabilities = list.ToArray();
			return go;
		}

		/// <summary>A warp: touched, it throws the rider ahead.</summary>
		static GameObject Warp(string id, Transform parent)
		{
			MeshRenderer model;
			ItemWarp item = Shape<ItemWarp>(id, ItemType.Warp, parent, out model);
			model.transform.localPosition = new Vector3(0f, 1f, 0f);
			Receiver(item.gameObject, PlayerCollisionLayer.Item, 1f, new Vector3(0f, 1f, 0f));
			item.colliders = new Collider[] { Sphere(item.gameObject, 1f, new Vector3(0f, 1f, 0f), LayerConstants.LAYER_PICKUPS) };
			return item.gameObject;
		}

		/// <summary>A vehicle power-up: the vehicle's model turns under it; touched, the rider gets the vehicle.</summary>
		static GameObject PowerUp(string id, VehicleType vehicle, Transform parent)
		{
			MeshRenderer model;
			PowerUpVehicle item = Shape<PowerUpVehicle>(id, ItemType.Default, parent, out model);
			item.vehicleTypeToEquip = vehicle;
			item.rotateTransform = CharacterPrefabs.Part("Rotate", item.transform, new Vector3(0f, 1.5f, 0f)).transform;
			model.transform.parent = item.rotateTransform;
			Receiver(item.gameObject, PlayerCollisionLayer.Item, 1.5f, new Vector3(0f, 1.5f, 0f));
			item.colliders = new Collider[] { Sphere(item.gameObject, 1.5f, new Vector3(0f, 1.5f, 0f), LayerConstants.LAYER_PICKUPS) };
			return item.gameObject;
		}

		#endregion

		#region decorations

		/// <summary>
		/// The decorations that dress the chunks: trees and boulders on the hills beside the road,
		/// snow piles at the road's edge, ice on the cave walls and icicles on the ceilings.
		/// </summary>
		public static Decoration[] Decorations(Transform parent)
		{
			return new Decoration[]
			{
				DecorationPrefab("PineTree", 2f, parent, false, true, false, false),
				DecorationPrefab("Boulder", 1.5f, parent, false, true, false, false),
				DecorationPrefab("SnowPile", 1f, parent, true, false, false, false),
				DecorationPrefab("IceCrystal", 1f, parent, false, false, true, false),
				DecorationPrefab("Icicle", 0.5f, parent, false, false, false, true)
			};
		}

		static Decoration DecorationPrefab(string name, float radius, Transform parent, bool onTrack, bool onHill, bool onWall, bool onCeil)
		{
			GameObject root = new GameObject(name);
			root.transform.parent = parent;
			Decoration decoration = root.AddComponent<Decoration>();
			decoration.radius = radius;
			decoration.placeOnTrack = onTrack;
			decoration.placeOnHill = onHill;
			decoration.placeOnWall = onWall;
			decoration.placeOnCeil = onCeil;
			CharacterPrefabs.MeshPart(name + "_Mesh", root.transform);
			return decoration;
		}

		#endregion
	}
}
