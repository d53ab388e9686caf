/*
 * The rider's prefabs, with blank art: CharBuilder puts the rider together from them (the
 * player and the ghost bases, body, head, hat, scarf, snowboard, shadow, warp bolt and effects
 * container), all loaded by path from Character/. One builder per kind of part, named after the
 * items of the shop catalogue that load it. The scene objects that build the rider (CharBuilder,
 * CharHelper, MainMenuPlayer) and the NPC riders are made here too, for the scene builders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	public static class CharacterPrefabs
	{
		// The HumanIK bones CharBuilder, AvatarBody and the ragdoll look up: name, parent, local position.
		struct Bone
		{
			public string name, parent;
			public Vector3 position;
			public Bone(string name, string parent, float x, float y, float z)
			{
				this.name = name;
				this.parent = parent;
				position = new Vector3(x, y, z);
			}
		}

		const string Reference = "Character1_Reference";

		static readonly Bone[] Skeleton =
		{
			new Bone("Character1_Hips", Reference, 0f, 0.95f, 0f),
			new Bone("Character1_Spine", "Character1_Hips", 0f, 0.15f, 0f),
			new Bone("Character1_Head", "Character1_Spine", 0f, 0.45f, 0f),
			new Bone("Character1_LeftArm", "Character1_Spine", -0.2f, 0.35f, 0f),
			new Bone("Character1_LeftForeArm", "Character1_LeftArm", -0.28f, 0f, 0f),
			new Bone("Character1_LeftHand", "Character1_LeftForeArm", -0.25f, 0f, 0f),
			new Bone("Character1_RightArm", "Character1_Spine", 0.2f, 0.35f, 0f),
			new Bone("Character1_RightForeArm", "Character1_RightArm", 0.28f, 0f, 0f),
			new Bone("Character1_RightHand", "Character1_RightForeArm", 0.25f, 0f, 0f),
			new Bone("Character1_LeftUpLeg", "Character1_Hips", -0.1f, -0.05f, 0f),
			new Bone("Character1_LeftLeg", "Character1_LeftUpLeg", 0f, -0.45f, 0f),
			new Bone("Character1_LeftFoot", "Character1_LeftLeg", 0f, -0.45f, 0f),
			new Bone("Character1_RightUpLeg", "Character1_Hips", 0.1f, -0.05f, 0f),
			new Bone("Character1_RightLeg", "Character1_RightUpLeg", 0f, -0.45f, 0f),
			new Bone("Character1_RightFoot", "Character1_RightLeg", 0f, -0.45f, 0f)
		};

		#region parts

		/// <summary>An empty child object at the parent's origin.</summary>
		internal static GameObject Part(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			if (parent)
			{
				go.transform.SetParent(parent, false);
			}
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			return go;
		}

		internal static GameObject Part(string name, Transform parent, Vector3 localPosition)
		{
			GameObject go = Part(name, parent);
			go.transform.localPosition = localPosition;
			return go;
		}

		/// <summary>A blank material.</summary>
		internal static Material Blank(string name)
		{
			Material m = new Material(Shader.Find("Diffuse"));
			m.name = name;
			return m;
		}

		/// <summary>Gives an object a blank mesh and a renderer with a blank material.</summary>
		internal static MeshRenderer AddMesh(GameObject go, Material material)
		{
			Mesh mesh = new Mesh();
			mesh.name = go.name;
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			MeshRenderer r = go.AddComponent<MeshRenderer>();
			r.sharedMaterial = material ?? Blank(go.name);
			return r;
		}

		/// <summary>A child with a blank mesh.</summary>
		internal static MeshRenderer MeshPart(string name, Transform parent)
		{
			return AddMesh(Part(name, parent), null);
		}

		/// <summary>A child with a particle system and its renderer.</summary>
		internal static ParticleSystem Particles(string name, Transform parent)
		{
			GameObject go = Part(name, parent);
			ParticleSystem ps = go.AddComponent<ParticleSystem>();
			go.AddComponent<ParticleSystemRenderer>().sharedMaterial = Blank(name);
			return ps;
		}

		internal static RuntimeAnimatorController Controller(string name)
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController();
			c.name = name;
			return c;
		}

		/// <summary>A bind point CharBuilder reads by GetComponent: its primary transform is where it stands.</summary>
		static Transform BindPoint(string name, Transform parent, Vector3 localPosition, AvatarAccessoryType type)
		{
			GameObject go = Part(name, parent, localPosition);
			AvatarBindPoint bp = go.AddComponent<AvatarBindPoint>();
			bp.accesoryType = type;
			bp.Initialize();
			return go.transform;
		}

		/// <summary>The bone tree under a Character1_Reference object; fills bones by name.</summary>
		static Transform BuildSkeleton(Transform parent, Dictionary<string, Transform> bones)
		{
			Transform root = Part(Reference, parent).transform;
			bones[Reference] = root;
			foreach (Bone b in Skeleton)
			{
				bones[b.name] = Part(b.name, bones[b.parent], b.position).transform;
			}
			return root;
		}

		static string ShortName(string bone)
		{
			return bone.Substring("Character1_".Length);
		}

		#endregion

		#region body and head

		[PrefabBuilder("Character/Body/Fred_Body_Base")]
		static GameObject FredBody()
		{
			return Body("Fred");
		}

		[PrefabBuilder("Character/Head/Fred_Head_Base")]
		static GameObject FredHead()
		{
			return Head("Fred");
		}

		/// <summary>
		/// A body: the animated skeleton, its mesh, the bind points of the head, board, shadow and
		/// vehicles, and the ragdoll copy of the skeleton (kept active: CharBuilder looks its bones
		/// up, then puts it away) with the gore stumps of each joint.
		/// </summary>
		public static GameObject Body(string name)
		{
			GameObject root = new GameObject(name + "_Body_Base");
			AvatarBody body = root.AddComponent<AvatarBody>();
			RuntimeAnimatorController controller = Controller(name + "_Body");
			// the hit-wall bounce: it starts with hitwallStart and ends (tagged bounceEnd, which
			// EvnHitWallEnd waits for) once the rider has touched something again
			controller.AddState("Bounce", "bounce");
			controller.AddState("BounceEnd", "bounceEnd");
			controller.AddTransition(null, "Bounce", "hitwallStart", true, 0f);
			controller.AddTransition("Bounce", "BounceEnd", "hitsomething", true, 0.5f);
			controller.AddTransition("BounceEnd", "Slide", "hitwall", false, 0f);
			root.AddComponent<Animator>().runtimeAnimatorController = controller;

			Dictionary<string, Transform> bones = new Dictionary<string, Transform>();
			body.bodySkeleton = BuildSkeleton(root.transform, bones);
			body.bodyMesh = MeshPart(name + "_Body_Mesh", root.transform).transform;
			body.bodyOffset = Part("BodyOffset", root.transform).transform;

			body.headBindPoint = Part("HeadBindPoint", bones["Character1_Head"], new Vector3(0f, 0.05f, 0f)).transform;
			body.snowboardBindPoint = BindPoint("SnowboardBindPoint", bones["Character1_RightFoot"], new Vector3(0.1f, -0.1f, 0f), AvatarAccessoryType.Snowboard);
			body.shadowBindPoint = Part("ShadowBindPoint", root.transform, new Vector3(0f, 0.02f, 0f)).transform;
			body.snowmobileBindPoint = BindPoint("SnowmobileBindPoint", root.transform, Vector3.zero, AvatarAccessoryType.None);
			body.jetpackBindPoint = BindPoint("JetpackBindPoint", root.transform, new Vector3(0f, 1.2f, -0.25f), AvatarAccessoryType.None);
			body.birdBindPoint = BindPoint("BirdBindPoint", root.transform, new Vector3(0f, 3.4f, 0f), AvatarAccessoryType.None);

			body.goreList = new List<GameObject>();
			body.scarfConflictedObjects = new List<GameObject>();
			body.canBleed = true;

			GameObject ragdoll = Part("Ragdoll", root.transform);
			Dictionary<string, Transform> ragdollBones = new Dictionary<string, Transform>();
			BuildSkeleton(ragdoll.transform, ragdollBones);
			foreach (Bone b in Skeleton)
			{
				BoneMesh(ragdollBones[b.name], ToChild(b));
				if (b.parent == Reference)
				{
					continue;
				}
				// the stump left on the parent and the one on the limb when the joint breaks
				body.goreList.Add(Gore(ShortName(b.name), ragdollBones[b.parent]));
				body.goreList.Add(Gore(ShortName(b.name), ragdollBones[b.name]));
			}
			body.ragdoll = ragdoll;

			return root;
		}

		/// <summary>
		/// The ragdoll limb's mesh, which CharBuilder sizes the limb's collider by (a child whose
		/// name holds "Mesh"): blank, but with bounds from the bone to the next one.
		/// </summary>
		static void BoneMesh(Transform bone, Vector3 toChild)
		{
			MeshRenderer r = MeshPart(ShortName(bone.name) + "_Mesh", bone);
			Vector3 extent = new Vector3(Mathf.Abs(toChild.x), Mathf.Abs(toChild.y), Mathf.Abs(toChild.z));
			r.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(toChild * 0.5f, extent + Vector3.one * 0.12f);
		}

		/// <summary>Where a bone's limb ends: its first child bone, or a short way on for the ends.</summary>
		static Vector3 ToChild(Bone bone)
		{
			foreach (Bone b in Skeleton)
			{
				if (b.parent == bone.name)
				{
					return b.position;
				}
			}
			if (bone.name.EndsWith("Foot"))
			{
				return new Vector3(0f, -0.05f, 0.2f);
			}
			if (bone.name.EndsWith("Head"))
			{
				return new Vector3(0f, 0.3f, 0f);
			}
			return bone.position.normalized * 0.15f;
		}

		static GameObject Gore(string name, Transform bone)
		{
			GameObject gore = Part(name, bone);
			gore.tag = "Gore";
			AddMesh(gore, null);
			return gore;
		}

		/// <summary>
		/// A head: its mesh and teeth, the bind points for the body, hat and scarf, the neck bone
		/// the hat ends on, the neck gore, and the head animator with the menu and intro controllers.
		/// </summary>
		public static GameObject Head(string name)
		{
			GameObject root = new GameObject(name + "_Head_Base");
			AvatarHead head = root.AddComponent<AvatarHead>();
			root.AddComponent<Animator>().runtimeAnimatorController = Controller(name + "_Head");
			root.AddComponent<PlayerAvatarHeadAnimation>();

			head.mesh = MeshPart(name + "_Head_Mesh", root.transform).transform;
			head.teeth = MeshPart(name + "_Teeth_Mesh", root.transform).transform;
			head.headBindPoint = Part("HeadBindPoint", root.transform).transform;
			head.neckBone = Part("Neck", root.transform).transform;
			head.hatBindPoint = BindPoint("HatBindPoint", root.transform, new Vector3(0f, 0.3f, 0f), AvatarAccessoryType.None);
			head.scarfBindPoint = BindPoint("ScarfBindPoint", root.transform, new Vector3(0f, -0.1f, 0f), AvatarAccessoryType.None);
			head.neckGore = Gore("NeckGore", root.transform);
			head.hatConflictedObjects = new GameObject[0];
			head.mainMenuController = Controller(name + "_Head_MainMenu");
			head.introController = Controller(name + "_Head_Intro");

			return root;
		}

		#endregion

		#region gear

		[PrefabBuilder("Character/Hat/Beanie")]
		[PrefabBuilder("Character/Hat/TopHat")]
		[PrefabBuilder("Character/Hat/Viking")]
		static GameObject HatPrefab()
		{
			return Hat("Hat");
		}

		public static GameObject Hat(string name)
		{
			GameObject root = new GameObject(name);
			AvatarHat hat = root.AddComponent<AvatarHat>();
			hat.renderers = new Renderer[] { MeshPart(name + "_Mesh", root.transform) };
			hat.highQualityMaterial = Blank(name + "_HQ");
			return root;
		}

		[PrefabBuilder("Character/Scarf/Basic")]
		static GameObject ScarfPrefab()
		{
			return Scarf("Scarf");
		}

		/// <summary>A scarf: its mesh and the two tail bones it lets go of at start.</summary>
		public static GameObject Scarf(string name)
		{
			GameObject root = new GameObject(name);
			ItemScarf scarf = root.AddComponent<ItemScarf>();
			scarf.meshRenderer = MeshPart(name + "_Mesh", root.transform);
			scarf.lowQualityMaterial = scarf.meshRenderer.sharedMaterial;
			scarf.highQualityMaterial = Blank(name + "_HQ");
			scarf.bone2 = Part("Bone2", root.transform, new Vector3(0f, -0.1f, -0.15f));
			scarf.bone3 = Part("Bone3", root.transform, new Vector3(0f, -0.2f, -0.3f));
			return root;
		}

		[PrefabBuilder("Character/Snowboard/Basic")]
		[PrefabBuilder("Character/Snowboard/Shark")]
		[PrefabBuilder("Character/Snowboard/Gold")]
		[PrefabBuilder("Character/Snowboard/Outhouse")]
		static GameObject SnowboardPrefab()
		{
			return Snowboard("Snowboard");
		}

		/// <summary>A board: the mesh (with the collider CharBuilder takes off the rider's board).</summary>
		public static GameObject Snowboard(string name)
		{
			GameObject root = new GameObject(name);
			AvatarSnowboard board = root.AddComponent<AvatarSnowboard>();
			MeshRenderer mesh = MeshPart(name + "_Mesh", root.transform);
			BoxCollider box = mesh.gameObject.AddComponent<BoxCollider>();
			box.size = new Vector3(0.3f, 0.05f, 1.5f);
			board.mesh = mesh.gameObject;
			board.lowQualityMaterial = mesh.sharedMaterial;
			board.highQualityMaterial = Blank(name + "_HQ");
			return root;
		}

		#endregion

		#region misc

		[PrefabBuilder("Character/Misc/Shadow")]
		static GameObject Shadow()
		{
			GameObject root = new GameObject("Shadow");
			AddMesh(root, null);
			return root;
		}

		/// <summary>The warp bolt that stands in for the rider while it warps.</summary>
		[PrefabBuilder("Character/Misc/Bolt")]
		static GameObject Bolt()
		{
			GameObject root = new GameObject("Bolt");
			Bolt bolt = root.AddComponent<Bolt>();
			MeshRenderer outer = MeshPart("OuterBolt", root.transform);
			MeshRenderer inner = MeshPart("InnerBolt", root.transform);
			bolt.outerBolt = outer.transform;
			bolt.innerBolt = inner.transform;
			bolt.outerMaterial = outer.sharedMaterial;
			bolt.innerMaterial = inner.sharedMaterial;
			bolt.arrivalParticles = Particles("ArrivalParticles", root.transform);
			bolt.alphaCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.1f, 1f), new Keyframe(0.9f, 1f), new Keyframe(1f, 0f));
			return root;
		}

		/// <summary>The effects under the rider's board: the coin pick-up burst and the magnet pulse.</summary>
		[PrefabBuilder("Character/Misc/fxContainer")]
		static GameObject FxContainer()
		{
			GameObject root = new GameObject("fxContainer");
			PlayerAvatarEffects fx = root.AddComponent<PlayerAvatarEffects>();

			GameObject coin = Part("CoinPickup", root.transform);
			fx.coinFX = coin.AddComponent<CoinPickupEffect>();
			fx.coinFX.particles = Particles("Particles", coin.transform);

			GameObject magnet = Part("Magnet", root.transform);
			fx.magnetFX = magnet.AddComponent<MagnetParticleEffect>();
			fx.magnetFX.particles = new ParticleSystem[] { Particles("Ring", magnet.transform) };

			return root;
		}

		#endregion

		#region avatars

		/// <summary>
		/// The player's base: CharBuilder.BuildPlayer instantiates it and hangs the body, head,
		/// board, shadow and ragdoll under it, then wires the parts.
		/// </summary>
		[PrefabBuilder("Character/Player_Base")]
		static GameObject PlayerBase()
		{
			GameObject root = new GameObject("Player_Base");
			root.tag = "Player";
			root.AddComponent<CharacterController>().enabled = false;
			PlayerAvatar player = root.AddComponent<PlayerAvatar>();
			root.AddComponent<AvatarFlags>();
			root.AddComponent<AvatarAttributes>();
			root.AddComponent<PlayerInventory>();
			root.AddComponent<PlayerAvatarInput>();
			root.AddComponent<PlayerAvatarAnimation>();
			AvatarRagdoll ragdoll = root.AddComponent<AvatarRagdoll>();
			// the gore cheat: G throws the rider into its ragdoll and hurts a member
			root.AddComponent<GoreTrigger>().ragdoll = ragdoll;
			root.AddComponent<PlayerAvatarAdrenaline>();
			root.AddComponent<PlayerAvatarMagnet>();
			root.AddComponent<PlayerAvatarScore>();
			PlayerBloodTexture blood = root.AddComponent<PlayerBloodTexture>();
			root.AddComponent<PlayerCollisionBroadcaster>();

			Texture2D bloodTexture = new Texture2D(64, 64);
			bloodTexture.name = "Blood";
			blood.bloodTexture = bloodTexture;
			player.blood = blood;
			player.bloodSplatMaterial = Blank("BloodSplat");
			return root;
		}

		/// <summary>The ghost of a versus race: CharBuilder.BuildGhost dresses it as the player's base.</summary>
		[PrefabBuilder("Character/Ghost_Base")]
		static GameObject GhostBase()
		{
			GameObject root = new GameObject("Ghost_Base");
			root.tag = "NPC";
			root.layer = 16;
			GhostAvatar ghost = root.AddComponent<GhostAvatar>();
			root.AddComponent<AvatarAttributes>();
			ghost.ghostRecordingPlayer = root.AddComponent<GhostRecordingPlayer>();
			root.AddComponent<GhostAnimation>().ghost = ghost;
			ghost.ragdoll = root.AddComponent<AvatarRagdoll>();
			return root;
		}

		/// <summary>The arrow over a ghost (GhostManager.ghostArrowPrefab): the model it scales to the view.</summary>
		public static GameObject GhostArrowPrefab()
		{
			GameObject root = new GameObject("GhostArrow");
			GhostArrow arrow = root.AddComponent<GhostArrow>();
			arrow.model = MeshPart("Arrow_Mesh", root.transform).gameObject;
			arrow.model.transform.localPosition = new Vector3(0f, 2.5f, 0f);
			return root;
		}

		/// <summary>
		/// An NPC rider (NpcAvatar, NpcAvatarCarrier or NpcAvatarBombs) on layer 16: the body is a
		/// child with its animator; carriers and bombers hold what they carry at a "CarrierPoint":
		/// itemsToCarry are the ItemFactory ids a carrier picks from (the point bonuses when none
		/// are given), bombItemId the id of the ItemBomb a bomber throws.
		/// </summary>
		public static T Npc<T>(string name, NpcType type, string[] itemsToCarry = null, string bombItemId = null) where T : NpcAvatar
		{
			GameObject root = new GameObject(name);
			root.tag = "NPC";
			root.layer = 16;
			root.AddComponent<CharacterController>();
			T npc = root.AddComponent<T>();
			npc.npcType = type;
			root.AddComponent<AvatarAttributes>();
			root.AddComponent<NpcAvatarInput>();
			EskimoAvatarAnimation anim = root.AddComponent<EskimoAvatarAnimation>();
			anim.animateDoubleJump = type == NpcType.EskimoDouble;

			GameObject body = Part("Body", root.transform, new Vector3(0f, -0.9f, 0f));
			anim.avatarAnimator = body.AddComponent<Animator>();
			anim.avatarAnimator.runtimeAnimatorController = Controller(name);
			MeshPart(name + "_Mesh", body.transform);
			npc.avatarGameObject = body;

			if (npc is NpcAvatarCarrier)
			{
				(npc as NpcAvatarCarrier).carrierPoint = Part("CarrierPoint", body.transform, new Vector3(0f, 1.6f, 0.4f)).transform;
				(npc as NpcAvatarCarrier).validItemsToCarry = itemsToCarry ?? ItemIds.ITEM_IDS_POINTS;
			}
			if (npc is NpcAvatarBombs)
			{
				(npc as NpcAvatarBombs).carrierPoint = Part("CarrierPoint", body.transform, new Vector3(0.4f, 1.6f, 0f)).transform;
				(npc as NpcAvatarBombs).itemBombId = bombItemId;
			}
			// the player's collision broadcaster finds the rider it runs into by this receiver
			PlayerCollisionReceiver receiver = root.AddComponent<PlayerCollisionReceiver>();
			receiver.collisionLayer = PlayerCollisionLayer.NPC;
			receiver.radius = 1f;
			return npc;
		}

		/// <summary>
		/// The NPC riders NpcManager sends down the track (under parent, kept inactive): an eskimo, a
		/// double eskimo whose passenger throws spears, an eskimo carrying a point bonus and a penguin.
		/// </summary>
		public static GameObject[] NpcPrefabs(Transform parent)
		{
			NpcAvatar eskimo = Npc<NpcAvatar>("Eskimo", NpcType.Eskimo);
			NpcAvatar pair = Npc<NpcAvatar>("EskimoDouble", NpcType.EskimoDouble);
			GameObject passenger = Part("Passenger", pair.avatarGameObject.transform, new Vector3(0f, 0.9f, -0.8f));
			EskimoDoubleWithSpear thrower = passenger.AddComponent<EskimoDoubleWithSpear>();
			thrower.npc = pair;
			thrower.eskimoTransform = MeshPart("Passenger_Mesh", passenger.transform).transform;
			thrower.eskimoAnimator = thrower.eskimoTransform.gameObject.AddComponent<Animator>();
			thrower.eskimoAnimator.runtimeAnimatorController = Controller("Eskimo");
			GameObject spear = Part("SpearController", passenger.transform, new Vector3(0f, 1.5f, 0f));
			thrower.spearController = spear.AddComponent<SpearController>();
			thrower.spearController.spear = MeshPart("Spear", spear.transform).transform;
			NpcAvatarCarrier carrier = Npc<NpcAvatarCarrier>("EskimoCarrier", NpcType.EskimoCarrier);
			NpcAvatar penguin = Npc<NpcAvatar>("Penguin", NpcType.Penguin);
			GameObject[] prefabs = { eskimo.gameObject, pair.gameObject, carrier.gameObject, penguin.gameObject };
			foreach (GameObject prefab in prefabs)
			{
				prefab.transform.parent = parent;
			}
			return prefabs;
		}

		#endregion

		#region scene objects

		/// <summary>
		/// The scene's CharBuilder (InGame and MainMenu): the character shaders by quality, the
		/// BRDF lookup texture and the body controllers of the intro and the menu.
		/// </summary>
		public static CharBuilder CreateCharBuilder()
		{
			GameObject go = new GameObject("CharBuilder");
			CharBuilder builder = go.AddComponent<CharBuilder>();
			builder.BRDFTexture = new Texture2D(1, 1);
			builder.BRDFTexture.name = "BRDF";
			builder.fallbackShader = Shader.Find("Character/Diffuse");
			builder.shaderParameters = new CharBuilder.CharacterShaderParameter[]
			{
				ShaderParameter(Quality.LOW, "Character/Diffuse", "Character/Diffuse Gore"),
				ShaderParameter(Quality.STANDARD, "Character/BRDF", "Character/BRDF Gore")
			};
			builder.introBodyController = Controller("Intro_Body");
			builder.mainMenuBodyController = Controller("MainMenu_Body");
			return builder;
		}

		static CharBuilder.CharacterShaderParameter ShaderParameter(Quality quality, string shader, string goreShader)
		{
			CharBuilder.CharacterShaderParameter p = new CharBuilder.CharacterShaderParameter();
			p.quality = quality;
			p.shader = Shader.Find(shader);
			p.goreShader = Shader.Find(goreShader);
			return p;
		}

		/// <summary>
		/// The in-game player: the scene holds a CharHelper, which on waking has CharBuilder
		/// instantiate Character/Player_Base and dress it ("Player"). Add it after CreateCharBuilder
		/// and the singletons the build reads (Shop, AccessoryManager, quality and config).
		/// </summary>
		public static CharHelper CreatePlayer()
		{
			return new GameObject("CharHelper").AddComponent<CharHelper>();
		}

		/// <summary>
		/// The main menu's rider: MainMenuPlayer has CharBuilder build the dummy on waking and keeps
		/// its body; terrain is the menu's LoopTerrain, whose tint lists take the rider's materials.
		/// </summary>
		public static MainMenuPlayer CreateMainMenuPlayer(LoopTerrain terrain)
		{
			GameObject go = new GameObject("MainMenuPlayer");
			MainMenuPlayer player = go.AddComponent<MainMenuPlayer>();
			player.terrain = terrain;
			player.mainMenuShader = Shader.Find("MainMenu/Character");
			player.highQualityMainMenuShader = Shader.Find("MainMenu/Character HQ");
			player.ignoredShaders = new Shader[0];
			player.replacements = new MainMenuPlayer.HQMaterialReplacement[0];
			player.backParticles = Particles("BackParticles", go.transform).gameObject;
			player.frontParticles = Particles("FrontParticles", go.transform).gameObject;
			return player;
		}

		#endregion
	}
}
