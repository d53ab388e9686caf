/*
 * Assembles the game's characters from prefabs loaded through Resources: the playable avatar,
 * replay ghosts, the main menu and intro dummies, and standalone heads. Each build first makes a
 * CharacterCustomization, either from the items selected in AccessoryManager or from a ghost
 * description looked up in Shop. That customization then drives the instantiation of body, head,
 * hat, scarf and snowboard, which are positioned through bind points and reskinned. The player,
 * the dummies and player heads share one lazily created character material, while each ghost gets
 * its own. For player and ghost, SetupRagdoll fits the body's ragdoll copy with rigidbodies,
 * joints and colliders, and the wiring methods connect animator, effects and ragdoll to the avatar
 * before Clean strips the helper components.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Single shared builder reached through MonoBehaviorSingleton; the shadow, warp bolt and effects
/// prefabs it hands out are loaded by Initialize, which BuildGhost calls itself before building.
/// </summary>
public class CharBuilder : MonoBehaviorSingleton<CharBuilder>
{
#region inner classes

	/// <summary>
	/// One shader choice per quality level: GetCharacterShader picks the entry with the highest
	/// quality not above the current one, then uses goreShader instead of shader when gore is
	/// allowed.
	/// </summary>
	[System.Serializable]
	public class CharacterShaderParameter
	{
		public Shader shader, goreShader;
		public Quality quality;
	}
	
	[System.Serializable]
	public class ShaderReplacement
	{
		public Shader lowQuality;
		public Shader highQuality;
	}

#endregion

#region refs

	/// <summary>
	/// Lookup texture for the BRDF
	/// </summary>
	public Texture BRDFTexture;
	
	// The animator controller that should be applied to the Intro Player
	public RuntimeAnimatorController introBodyController;
	
	// The animator controller that should be applied to the menu Player
	public RuntimeAnimatorController mainMenuBodyController;
	
	/// <summary>
	/// Candidates searched by GetCharacterShader; their order only matters for ties and for the
	/// case where no entry's quality is at or below the current quality, in which entry 0 stays
	/// selected.
	/// </summary>
	public CharacterShaderParameter[] shaderParameters;
	/// <summary>
	/// Returned when shaderParameters is empty or when the shader chosen from the selected entry is
	/// null.
	/// </summary>
	public Shader fallbackShader;

#endregion

#region fields

	/// <summary>
	/// Loaded by Initialize; BuildShadow instantiates one copy under each body.
	/// </summary>
	private GameObject shadowPrefab;
	/// <summary>
	/// Loaded by Initialize and handed to every avatar by PrepareAvatar.
	/// </summary>
	private GameObject warpBoltPrefab;
	/// <summary>
	/// Loaded by Initialize; BuildAvatarEffects instantiates it under the snowboard.
	/// </summary>
	private GameObject fxContainerPrefab;
	/// <summary>
	/// Created on first need by BuildPlayer or BuildDummyPlayer and reused afterwards, so
	/// SkinMaterial on it retextures every body and head sharing it; BuildMainMenuPlayer with
	/// reloadShader drops it so the next build makes a new one, and Destroy frees it.
	/// </summary>
	private Material characterMaterial;
	private bool initialized = false;

	/// <summary>
	/// should the character cast and receive shadows from other characters?
	/// </summary>
	public bool selfShadows = true;

	/// <summary>
	/// This is only used for media purpose, do not set in code
	/// </summary>
	public static bool SHOW_ONLY_FRED = false;

#endregion

#region constants

	/// <summary>
	/// The eight sign combinations of a box corner; TransformAABB multiplies bounds.size by each
	/// one to project every corner onto a container's axes.
	/// </summary>
	private static Vector3[] aabb = new Vector3[]
													{
														new Vector3( 1f, 1f, 1f),
														new Vector3( 1f,-1f,-1f),
														new Vector3( 1f, 1f,-1f),
														new Vector3( 1f,-1f, 1f),
														new Vector3(-1f, 1f, 1f),
														new Vector3(-1f,-1f,-1f),
														new Vector3(-1f, 1f,-1f),
														new Vector3(-1f,-1f, 1f)
													};

#endregion

#region init
/// <summary>
/// Loads the three misc prefabs from fixed Resources paths; a missing asset leaves its field null,
/// because Resources.Load returns null and the as-cast keeps it null instead of throwing.
/// </summary>
protected override void Initialize() 
	{	
	if( !initialized )
	    {
		shadowPrefab = Resources.Load( "Character/Misc/Shadow" ) as GameObject;
		warpBoltPrefab = Resources.Load( "Character/Misc/Bolt" ) as GameObject;
		fxContainerPrefab = Resources.Load( "Character/Misc/fxContainer" ) as GameObject;	
	    }
	}

	#endregion

#region builders

	/// <summary>
	/// Picks the character shader for the current QualityManager quality. The loop keeps the entry
	/// with the highest quality that does not exceed the current one: with entry qualities ranked
	/// 3, 1, 2 and a current rank of 2, index 0 fails the test but is the starting pick, index 1
	/// replaces it because the held entry is above the current quality, and index 2 replaces that
	/// because 2 &gt;= 1, so index 2 wins. Ties go to the later entry. Passing enableBlood false
	/// forces the plain shader.
	/// </summary>
	protected Shader GetCharacterShader(bool enableBlood = true)
	{
		Quality myQuality = QualityManager.GetQuality();
		
		if (shaderParameters.Length > 0)
		{
			int shaderToUse = 0;
			
			for (int i = 0; i < shaderParameters.Length; i++)
			{
				if (shaderParameters[i].quality <= myQuality && (shaderParameters[shaderToUse].quality > myQuality || shaderParameters[i].quality >= shaderParameters[shaderToUse].quality))
				{
					shaderToUse = i;
				}
			}

			// goreShader is taken only when it is set, ConfigParams reports gore on and the caller
			// allows blood; otherwise the entry's plain shader is used, and if that is null the
			// method falls through to fallbackShader.
			Shader shader = shaderParameters[shaderToUse].goreShader != null && ConfigParams.Instance.UseGore() && enableBlood ? 
				shaderParameters[shaderToUse].goreShader : shaderParameters[shaderToUse].shader;
			
			if (shader != null)
			{
				return shader;
			}
		}
		
		return fallbackShader;
	}
	
	/// <summary>
	/// Frees the shared character material when the builder goes away; the bool cast uses Unity's
	/// object test, which is false both for null and for an already destroyed material.
	/// </summary>
	protected override void Destroy()
	{	

	    if ((bool) characterMaterial)
		    {
		    	Destroy(characterMaterial);
		     	characterMaterial = null;
		    }
	}

	/// <summary>
	/// Gets the customization fior the character pefab/textures which correspond to the items that a ghost wears in replay.
	/// Since ghost avatar is actually built on a dummy of the same gender, we can simply retrieve the body and replace
	/// the default selected skin with the one assigned to th eghost avatar
	/// </summary>
	/// <returns>The ghost character customization.</returns>
	/// <param name="description">Description.</param>
	public CharacterCustomization GetGhostCharacterCustomization(GhostAvatarDescription description)
	{
		// Slots whose id does not resolve to a GearInfo stay unset, and a skin is loaded only when
		// the prefab lookup returned something, so the result can lack a snowboard, which makes
		// BuildGhost log a build failure.
		CharacterCustomization customization = new CharacterCustomization();
		AvatarInfo rawDummyAvatar = null;
		
		// Find what dummy gender to load this ghost on.
		// They are not supposed to have one character "closet" per gender, e.g. Fifi with ladies'wear for Fred, respectively. Anyway, let's handle this in case it is done later on.
		if(Shop.Instance.GetItem(description.characterId) is AvatarInfo)
		{
			rawDummyAvatar = Shop.Instance.GetItem(description.characterId) as AvatarInfo;
		}

		// A characterId that is unknown or not an AvatarInfo aborts with null; BuildGhost and
		// BuildGhostHead both check for this.
		if(rawDummyAvatar == null)
		{
			Debug.LogError("Could not get ghost avatar base prefab");
			return null;
		}
		
		// Prefab names are built from the AvatarInfo's Prefab and Head fields plus a fixed suffix,
		// so a Prefab value of X loads Character/Body/X_Body_Base.
		string path_body = "Character/Body/" + rawDummyAvatar.Prefab + "_Body_Base";
		string path_head = "Character/Head/" + rawDummyAvatar.Head + "_Head_Base";
		
		customization.bodyPrefab = Resources.Load(path_body) as GameObject;
		customization.headPrefab = Resources.Load(path_head) as GameObject;
		

		// The avatar's own skin texture; each gear item below loads its texture from its own path
		// instead.
		customization.characterTexture = Resources.Load(AccessoryManager.GetCharacterTexturePathFromAvatarInfo(rawDummyAvatar)) as Texture;

		// Let's carefully load those gear models
		ItemInfo item;
		
		// Every gear slot follows the same steps: resolve its id through Shop, keep it only if it
		// is a GearInfo, then load its texture only when a prefab came back.
		item = Shop.Instance.GetItem(description.hat);
		if(item is GearInfo)
		{
			customization.hatPrefab = AccessoryManager.GetAccessoryPrefabFromGearInfo(item as GearInfo);
			if(customization.hatPrefab)
			{
				customization.hatSkin = Resources.Load(AccessoryManager.GetTexturePathFromItemInfo(item as GearInfo)) as Texture;
			}
		}
		
		item = Shop.Instance.GetItem(description.scarf);
		if(item is GearInfo)
		{
			customization.scarfPrefab = AccessoryManager.GetAccessoryPrefabFromGearInfo(item as GearInfo);
			if(customization.scarfPrefab)
			{
				customization.scarfSkin = Resources.Load(AccessoryManager.GetTexturePathFromItemInfo(item as GearInfo)) as Texture;
			}
		}
		
		item = Shop.Instance.GetItem(description.snowboard);
		if(item is GearInfo)
		{
			customization.snowboardPrefab = AccessoryManager.GetAccessoryPrefabFromGearInfo(item as GearInfo);
			if(customization.snowboardPrefab)
			{
				customization.snowboardSkin = Resources.Load(AccessoryManager.GetTexturePathFromItemInfo(item as GearInfo)) as Texture;
			}
		}
		
		item = Shop.Instance.GetItem(description.snowmobile);
		if(item is GearInfo)
		{
			customization.snowmobilePrefab = AccessoryManager.GetAccessoryPrefabFromGearInfo(item as GearInfo);
			if(customization.snowmobilePrefab)
			{
				customization.snowmobileSkin = Resources.Load(AccessoryManager.GetTexturePathFromItemInfo(item as GearInfo)) as Texture;
			}
		}
		
		item = Shop.Instance.GetItem(description.jetpack);
		if(item is GearInfo)
		{
			customization.jetpackPrefab = AccessoryManager.GetAccessoryPrefabFromGearInfo(item as GearInfo);
			if(customization.jetpackPrefab)
			{
				customization.jetpackSkin = Resources.Load(AccessoryManager.GetTexturePathFromItemInfo(item as GearInfo)) as Texture;
			}
		}
		
		item = Shop.Instance.GetItem(description.bird);
		if(item is GearInfo)
		{
			customization.birdPrefab = AccessoryManager.GetAccessoryPrefabFromGearInfo(item as GearInfo);
			if(customization.birdPrefab)
			{
				customization.birdSkin = Resources.Load(AccessoryManager.GetTexturePathFromItemInfo(item as GearInfo)) as Texture;
			}
		}
		return customization;
	}

	/// <summary>
	/// Gets the customization for the main menu/introduction dummy player. In principle it's the character currently selected
	/// at the moment of shop close event.
	/// There is a flag SHOW_ONLY_FRED which can be set true for media purpose (in order to let UE4 artist animate the camera
	/// during introducton sequence) that forces the player to appear as Fred
	/// </summary>
	/// <returns>The dummy character customization.</returns>
	/// <param name="forceFred">Force fred appearance.</param>
	protected CharacterCustomization GetDummyCharacterCustomization(bool forceFred)
	{
		// Show dummy with currently selected shop items
		CharacterCustomization customization = GetCharacterCustomizationBySelectedShopItems();

		// Replaces body, head, board and skin with fixed Fred assets, clears the hat and the board
		// skin, and only retextures a scarf that was already selected; every other slot keeps the
		// shop selection.
		if(forceFred)
		{
			string path_fred_body = "Character/Body/Fred_Body_Base";
			string path_fred_head = "Character/Head/Fred_Head_Base";
			string path_fred_board = "Character/Snowboard/Outhouse";
			
			customization.bodyPrefab = Resources.Load(path_fred_body) as GameObject;
			customization.headPrefab = Resources.Load(path_fred_head) as GameObject;
			customization.hatPrefab = null;
			customization.snowboardPrefab = Resources.Load(path_fred_board) as GameObject;
			customization.snowboardSkin = null;
			customization.characterTexture = Resources.Load("Character/Texture/Avatar/Fred") as Texture2D;
			
			if(customization.scarfPrefab)
			{
				customization.scarfSkin = Resources.Load("Character/Skin/TP") as Texture2D;
			}
		}

		return customization;
	}

	/// <summary>
	/// Returns a customization that reflects the one saved in the AccessoryManager, i.e. the one the shop config set is pointing at
	/// </summary>
	/// <returns>The character customization by selected shop items.</returns>
	public CharacterCustomization GetCharacterCustomizationBySelectedShopItems()
	{
		// Every slot is read from AccessoryManager under its id key, and a skin is fetched only
		// for a slot that produced a prefab, so slots with nothing selected keep their skins
		// unset.
		CharacterCustomization customization = new CharacterCustomization();
		
		GameObject bodyPrefab = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryPrefab("bodyID");
		GameObject snowboardPrefab = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryPrefab("snowboardID");
		
		GameObject headPrefab = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryPrefab("headID");
		GameObject hatPrefab = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryPrefab("hatID");
		GameObject scarfPrefab = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryPrefab("scarfID");
		GameObject snowmobilePrefab = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryPrefab("snowmobileID");
		GameObject jetpackPrefab = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryPrefab("jetpackID");
		GameObject birdPrefab = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryPrefab("birdID");
		
		customization.bodyPrefab = bodyPrefab;
		customization.headPrefab = headPrefab;
		customization.snowboardPrefab = snowboardPrefab;
		customization.hatPrefab = hatPrefab;
		customization.scarfPrefab = scarfPrefab;
		customization.snowmobilePrefab = snowmobilePrefab;
		customization.jetpackPrefab = jetpackPrefab;
		customization.birdPrefab = birdPrefab;
		customization.characterTexture = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessorySkinTexture("skinID");
		
		// Without a selected skin the body's base texture is used, so SkinMaterial receives a
		// texture instead of skipping and leaving whatever skin the shared material last held.
		if(customization.characterTexture == null)
		{
			customization.characterTexture = MonoBehaviorSingleton<AccessoryManager>.Instance.LoadSelectedBaseTexture("bodyID");
		}
		
		if(customization.scarfPrefab)
		{
			customization.scarfSkin = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessorySkinTexture("scarfID");
		}
		
		if(customization.snowboardPrefab)
		{
			customization.snowboardSkin = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessorySkinTexture("snowboardID");
		}
		
		if(customization.hatPrefab)
		{
			customization.hatSkin = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessorySkinTexture("hatID");
		}
		
		if(customization.snowmobilePrefab)
		{
			customization.snowmobileSkin = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessorySkinTexture("snowmobileID");
		}
		
		if(customization.jetpackPrefab)
		{
			customization.jetpackSkin = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessorySkinTexture("jetpackID");
		}
		
		if(customization.birdPrefab)
		{
			customization.birdSkin = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessorySkinTexture("birdID");
		}

		return customization;
	}

	public GameObject BuildScarf(CharacterCustomization customization, AvatarBody body, AvatarHead head)
	{
		GameObject scarfPrefab = customization.scarfPrefab;
		GameObject scarfInstance = null;
		
		// With no scarf selected nothing is built and null is returned.
		if(scarfPrefab)
		{
			scarfInstance = Instantiate(scarfPrefab) as GameObject;
			// The scarf is first parented to the head so that Bind's local pose, taken from the
			// head's scarf bind point, is relative to the head; the later reparent to the spine
			// goes through transform.parent, which keeps the resulting world pose.
			scarfInstance.transform.parent = head.transform;
			scarfInstance.name = scarfPrefab.name;
			
			// The high-quality material is swapped in only when the ItemScarf component, its
			// renderer and its high-quality material all exist, and receiveShadows is only updated
			// in that case.
			if(QualityManager.HasHighQualityShading())
			{
				ItemScarf scarf = scarfInstance.GetComponent<ItemScarf>();
				if(scarf && scarf.meshRenderer && scarf.highQualityMaterial)
				{
					scarf.meshRenderer.sharedMaterial = scarf.highQualityMaterial;
					scarf.meshRenderer.receiveShadows = selfShadows;
				}
			}
			
			Texture scarfSkin = customization.scarfSkin;
			
			if(scarfSkin)
			{
				// Retexturing goes through RecursiveReskin, so the scarf's renderers get pooled
				// material instances rather than editing the prefab's shared material.
				RecursiveReskin(scarfInstance.transform, scarfSkin);
			}
			
			Bind(scarfInstance.transform, head.scarfBindPoint.gameObject.GetComponent<AvatarBindPoint>(), scarfPrefab.name);
			
			//	Reparent scarf as instance of head seems to cause the scarf to misalign in the ending level when the jump level animation is played
			//	Reparent scarf as child of spine instead
			scarfInstance.transform.parent = body.bodySkeleton.Find("Character1_Hips/Character1_Spine");

			//	Hide the body parts conflicting with the scarf
			if (body.scarfConflictedObjects != null)
			{
				// Body renderers listed as conflicting with the scarf are disabled; their
				// GameObjects stay active.
				for (int i = 0; i < body.scarfConflictedObjects.Count; i++)
				{
					if (body.scarfConflictedObjects[i].renderer)
					{
						body.scarfConflictedObjects[i].renderer.enabled = false;
					}
				}
			}
		}
		return scarfInstance;
	}
	
	public GameObject BuildShadow(Avatar avatar, AvatarBody body)
	{
		// Needs shadowPrefab from Initialize. The blob shadow sits under the body, takes its local
		// pose from shadowBindPoint and is stored on the avatar.
		GameObject shadowInstance = Instantiate(shadowPrefab) as GameObject;
		shadowInstance.name = "Shadow";
		shadowInstance.transform.parent = body.transform;
		// The shadow object never casts shadows itself; whether it receives them follows
		// selfShadows.
		shadowInstance.renderer.castShadows = false;
		shadowInstance.renderer.receiveShadows = selfShadows;
		
		// When QualityManager reports that shadows are on, the blob shadow starts deactivated.
		if(QualityManager.HasShadows())
		{
			shadowInstance.SetActive(false);
		}
		
		CopyTransform(body.shadowBindPoint, shadowInstance.transform);
		avatar.shadow = shadowInstance;
		
		return shadowInstance;
	}
	
	public AvatarSnowboard BuildSnowboard(CharacterCustomization customization, AvatarBody body)
	{
		// Overload used for dummies, which have no Avatar to receive the snowboard references.
		return BuildSnowboard(customization, null, body);
	}
	
	public AvatarSnowboard BuildSnowboard(CharacterCustomization customization, Avatar avatar, AvatarBody body)
	{
		GameObject snowboardPrefab = customization.snowboardPrefab;
		
		// snowboardPrefab must be set and carry an AvatarSnowboard component; every caller checks
		// the prefab before getting here.
		AvatarSnowboard snowboardInstance = (Instantiate(snowboardPrefab) as GameObject).GetComponent<AvatarSnowboard>();

		// The board hangs from the animated skeleton's right foot with the local pose stored on
		// the body's snowboard bind point, so it moves with that foot.
		Transform rightFoot = FindTransformRecursive(body.bodySkeleton.gameObject, "Character1_RightFoot");
		snowboardInstance.name = "Snowboard";
		snowboardInstance.transform.parent = rightFoot;
		snowboardInstance.transform.localPosition = body.snowboardBindPoint.localPosition;
		snowboardInstance.transform.localScale = body.snowboardBindPoint.localScale;
		snowboardInstance.transform.localRotation = body.snowboardBindPoint.transform.localRotation;

		snowboardInstance.mesh.renderer.receiveShadows = selfShadows;

		// The high-quality material is used only when the quality setting asks for it and the
		// board provides one; otherwise the prefab's material stays.
		if(QualityManager.HasHighQualityShading() && snowboardInstance.highQualityMaterial != null)
		{
			snowboardInstance.mesh.renderer.sharedMaterial = snowboardInstance.highQualityMaterial;
		}
		
		Texture snowboardSkin = customization.snowboardSkin;
		
		if(snowboardSkin)
		{
			RecursiveReskin(snowboardInstance.gameObject.transform, snowboardSkin);
		}
		
		// Unity's bool test makes a null avatar skip this, which is how the dummy overload avoids
		// it.
		if(avatar)
		{
			avatar.avatarSnowboardTransform = snowboardInstance.transform;
			avatar.avatarSnowboardRenderer = snowboardInstance.mesh.renderer;
		}
		
		return snowboardInstance;
	}
	
	public void PrepareAvatarVehicles(Avatar avatar, AvatarBody body, CharacterCustomization customization)
	{
		// BuildHangingPoint has to run first, because the bird branch writes its pose into
		// FlyingHangingTransform; a missing point is only logged.
		Transform hanging = avatar.FlyingHangingTransform;

		if(!hanging)
		{
			Debug.LogError("Hanging point not set");
		}

		// Each vehicle bind point on the body stores per-accessory offsets; BindVehicle turns the
		// offset for the selected accessory into the frame of a chosen root and stores it on the
		// avatar's matching vehicle bind point.
		if(body.jetpackBindPoint)
		{
			AvatarBindPoint jetpackBP = body.jetpackBindPoint.GetComponent<AvatarBindPoint>();

			if(jetpackBP)
			{
				// The jetpack offset is re-expressed relative to the animated hips bone rather
				// than the avatar root.
				Transform hips = FindTransformRecursive(body.bodySkeleton.gameObject, "Character1_Hips");
				BindVehicle(body.transform, hips, avatar.jetpackBindPoint, jetpackBP, MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryUnskinned("jetpackID"));
			}
		}
		
		if(body.birdBindPoint)
		{
			AvatarBindPoint birdBP = body.birdBindPoint.GetComponent<AvatarBindPoint>();
			
			if(birdBP)
			{
				BindVehicle(body.transform, avatar.transform, avatar.birdBindPoint, birdBP, MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryUnskinned("birdID"));
				// The hanging point copies the bird bind pose, so both share the same local
				// position, rotation and scale under the avatar.
				hanging.localPosition = avatar.birdBindPoint.localPosition;
				hanging.localRotation = avatar.birdBindPoint.localRotation;
				hanging.localScale = avatar.birdBindPoint.localScale;
			}
		}
		
		// Unlike the jetpack and bird, the snowmobile is keyed by its prefab name and skipped
		// entirely when none is selected.
		if(body.snowmobileBindPoint && customization.snowmobilePrefab)
		{
			AvatarBindPoint snowmobileBP = body.snowmobileBindPoint.GetComponent<AvatarBindPoint>();

			if(snowmobileBP)
			{
				BindVehicle(body.transform, avatar.transform, avatar.snowmobileBindPoint, snowmobileBP, customization.snowmobilePrefab.name);
			}
		}
	}
	
	public void BuildHangingPoint(Avatar avatar)
	{
		// Position (0, 1, 0) is set before parenting, so it is a world position that the parent
		// assignment keeps; the local offset therefore depends on where the avatar stands at build
		// time.
		GameObject hanging = new GameObject();
		hanging.name = "HangingPoint";
		hanging.transform.position = new Vector3(0f, 1f, 0f);
		hanging.transform.parent = avatar.transform;
		
		avatar.FlyingHangingTransform = hanging.transform;	
	}
	
	public PlayerAvatarEffects BuildAvatarEffects(AvatarSnowboard snowboard)
	{
		// Needs fxContainerPrefab from Initialize. The container sits at the board origin turned
		// -90 degrees about X, and its PlayerAvatarEffects component is returned for wiring to the
		// avatar.
		GameObject fxContainer = Instantiate(fxContainerPrefab) as GameObject;
		fxContainer.transform.parent = snowboard.transform;
		fxContainer.transform.localPosition = Vector3.zero;
		fxContainer.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
		fxContainer.name = "fxContainer";
		
		return fxContainer.GetComponent<PlayerAvatarEffects>();
	}
	
	public PlayerAvatar BuildPlayer(PlayerAvatar previousPlayer)
	{
		// The material is made once and reused by later builds; it only picks up a new quality
		// level's shader after BuildMainMenuPlayer has cleared it.
		if (characterMaterial == null)
		{
			characterMaterial = new Material(GetCharacterShader());
			characterMaterial.name = "Character Material";
		}
		
		GameObject playerPrefab = Resources.Load("Character/Player_Base") as GameObject;
		
		CharacterCustomization customization = GetCharacterCustomizationBySelectedShopItems();
		
		GameObject bodyPrefab = customization.bodyPrefab;
		GameObject snowboardPrefab = customization.snowboardPrefab;
		PlayerAvatar playerGameObject = null;
		
		// A rebuild reuses the previous PlayerAvatar object: its externally attached objects are
		// returned first, then every child is destroyed and detached. Destroy only takes effect at
		// the end of the frame, so DetachChildren is what takes the old parts out of the hierarchy
		// before the new ones arrive.
		if(previousPlayer)
		{
			previousPlayer.ReturnExternallyAttachedGameObjects();
			playerGameObject = previousPlayer;
			for (int i = 0; i < playerGameObject.transform.childCount; i++) {
				Destroy (playerGameObject.transform.GetChild(i).gameObject);
			}
			playerGameObject.transform.DetachChildren();
		}
		else
		{
			playerGameObject  = (Instantiate(playerPrefab) as GameObject).GetComponent<PlayerAvatar>();
		}

		// A missing body, board or player prefab only logs an error, and the player object is
		// still returned, unbuilt.
		if(bodyPrefab && playerPrefab && snowboardPrefab)
		{
			playerGameObject.transform.localPosition = Vector3.zero;
			playerGameObject.transform.localRotation = Quaternion.identity;
			playerGameObject.name = "Player";
			
			AvatarBody bodyInstance = (Instantiate(bodyPrefab) as GameObject).GetComponent<AvatarBody>();
			// SkinMaterial retextures the shared material, so any dummy or head already using
			// characterMaterial shows this skin too.
			SkinMaterial(customization, characterMaterial);
			SetRecursiveMaterial(bodyInstance.transform, characterMaterial);
			bodyInstance.name = "Body";
			bodyInstance.transform.parent = playerGameObject.transform;
			// Each body prefab supplies its own verticalOffset to lift the body above the avatar
			// origin.
			bodyInstance.transform.localPosition = Vector3.up * bodyInstance.verticalOffset;
			bodyInstance.bodyMesh.renderer.receiveShadows = selfShadows;
			
			PrepareAvatar(playerGameObject, bodyInstance);

			// The head must exist before the scarf, which binds to the head's scarf point, and the
			// board must exist before the ragdoll and the effects container, which clone it and
			// attach to it.
			AvatarHead headInstance = BuildHead(customization, GetHeadParent(bodyInstance), bodyInstance.headBindPoint.transform, characterMaterial);

			GameObject scarfInstance = BuildScarf(customization, bodyInstance, headInstance);

			AvatarSnowboard snowboardInstance = BuildSnowboard(customization, playerGameObject, bodyInstance);

			
			BuildShadow(playerGameObject, bodyInstance);
			// The hanging point is built before PrepareAvatarVehicles, which writes the bird bind
			// pose into it.
			BuildHangingPoint(playerGameObject);
			
			PrepareAvatarVehicles(playerGameObject, bodyInstance, customization);
			
			// SetupRagdoll clones the board before BuildAvatarEffects adds the effects container
			// to it, so that container is not part of the ragdoll board copy.
			SetupRagdoll(playerGameObject, bodyInstance, headInstance, snowboardInstance, bodyInstance.goreList, scarfInstance);
			
			BuildPlayerAvatar(playerGameObject, bodyInstance, BuildAvatarEffects(snowboardInstance));
			
			//	REVEAL PLAYER
			
			bodyInstance.bodyMesh.renderer.enabled = true;
			// With everything wired, the animated body and its mesh are turned on and the ragdoll
			// copy is deactivated.
			bodyInstance.bodyMesh.gameObject.SetActive(true);
			
			bodyInstance.gameObject.SetActive(true);
			bodyInstance.ragdoll.SetActive(false);
			
			playerGameObject.canBleed = bodyInstance.canBleed;
			
			playerGameObject.tag = "Player";
			playerGameObject.gameObject.layer = LayerMask.NameToLayer("Player");
			
			// The avatar's Initialize runs only after every reference above has been assigned.
			playerGameObject.Initialize();
			
			// Clean runs last because it destroys the AvatarBody and AvatarHead components that
			// every step above reads.
			Clean(bodyInstance, headInstance);
		}
		else
		{
			Debug.LogError("Failed to build character");
		}

		return playerGameObject;
	}

	/// <summary>
	/// Builds a ghost avatar based on a received ghost description
	/// </summary>
	/// <returns>The ghost.</returns>
	/// <param name="description">Description.</param>
	public GhostAvatar BuildGhost(GhostAvatarDescription description)
	{
		// Makes sure the misc prefabs are loaded before the shadow, bolt and effects are used.
		Initialize();

		// Each ghost gets its own material with blood disabled, so its skin never touches the
		// shared player material.
		Material dummyCharacterMaterial = new Material(GetCharacterShader(false));
		dummyCharacterMaterial.name = "Ghost character material";
		
		GameObject dummyPlayerPrefab = Resources.Load("Character/Ghost_Base") as GameObject;
		
		CharacterCustomization customization = GetGhostCharacterCustomization(description);
		
		// The fresh material is destroyed here because nothing else holds a reference to it.
		if (customization == null)
		{
			Destroy(dummyCharacterMaterial);
			return null;
		}
		
		GameObject bodyPrefab = customization.bodyPrefab;
		GameObject snowboardPrefab = customization.snowboardPrefab;

		// The ghost object is created before the prefab check, so it is returned even when the
		// build fails.
		GhostAvatar ghostInstance = (Instantiate(dummyPlayerPrefab) as GameObject).GetComponent<GhostAvatar>();
		
		if(bodyPrefab && dummyPlayerPrefab && snowboardPrefab)
		{
			ghostInstance.transform.localPosition = Vector3.zero;
			ghostInstance.transform.localRotation = Quaternion.identity;
			ghostInstance.name = "Ghost";
			
			AvatarBody bodyInstance = (Instantiate(bodyPrefab) as GameObject).GetComponent<AvatarBody>();
			SkinMaterial(customization, dummyCharacterMaterial);
			SetRecursiveMaterial(bodyInstance.transform, dummyCharacterMaterial);
			bodyInstance.name = "Body";
			bodyInstance.transform.parent = ghostInstance.transform;
			bodyInstance.transform.localPosition = Vector3.up * bodyInstance.verticalOffset;
			bodyInstance.bodyMesh.renderer.receiveShadows = selfShadows;
			
			PrepareAvatar(ghostInstance, bodyInstance);

			AvatarHead headInstance = BuildHead(customization, GetHeadParent(bodyInstance), bodyInstance.headBindPoint.transform, dummyCharacterMaterial);
			
			// The ghost's scarf is not passed on to SetupRagdoll, so its ragdoll gets no scarf
			// copy.
			BuildScarf(customization, bodyInstance, headInstance);
			
			AvatarSnowboard snowboardInstance = BuildSnowboard(customization, ghostInstance, bodyInstance);
			
			BuildShadow(ghostInstance, bodyInstance);
			BuildHangingPoint(ghostInstance);
			
			PrepareAvatarVehicles(ghostInstance, bodyInstance, customization);
			
			SetupRagdoll(ghostInstance, bodyInstance, headInstance, snowboardInstance, bodyInstance.goreList, null);
			
			BuildGhostAvatar(ghostInstance, bodyInstance, BuildAvatarEffects(snowboardInstance));
			
			//	REVEAL GHOST
			
			bodyInstance.bodyMesh.renderer.enabled = true;
			bodyInstance.bodyMesh.gameObject.SetActive(true);
			
			bodyInstance.gameObject.SetActive(true);
			bodyInstance.ragdoll.SetActive(false);
			
			ghostInstance.tag = "NPC";
			ghostInstance.gameObject.layer = 16;
			
			ghostInstance.Initialize();
			
			Clean(bodyInstance, headInstance);
		}
		else
		{
			Debug.LogError("Failed to build character");
		}
		
		return ghostInstance;
	}
	
	/// <summary>
	/// Ghost counterpart of BuildPlayerAvatar without character controller or material wiring: the
	/// body animator is handed to GhostAnimation with root motion off, the effects are linked both
	/// ways, and the ragdoll references are set.
	/// </summary>
	protected void BuildGhostAvatar(GhostAvatar ghost, AvatarBody body, PlayerAvatarEffects fx)
	{
		ghost.fxContainer = fx;
		
		GhostAnimation ghostAnim = ghost.GetComponent<GhostAnimation>();
		ghostAnim.avatarAnimator = body.GetComponent<Animator>();
		ghostAnim.avatarAnimator.applyRootMotion = false;
		fx.avatar = ghost;

		AvatarRagdoll ragdoll = ghost.GetComponent<AvatarRagdoll>();	
		ragdoll.avatarRagdollGameObject = body.ragdoll;
		ragdoll.avatarRagdollSkeletonRootTransform = FindTransformRecursive(body.ragdoll, "Character1_Reference");
	}

	/// <summary>
	/// Hands the avatar the bolt prefab, the body object and the body's Character1_Reference bone,
	/// found by case-insensitive search.
	/// </summary>
	protected void PrepareAvatar(Avatar avatar, AvatarBody body)
	{
		avatar.warpBoltPrefab = warpBoltPrefab;
		avatar.avatarGameObject = body.gameObject;
		avatar.avatarSkeletonRootTransform = FindTransformRecursive(body.gameObject, "Character1_Reference");
	}
	
	/// <summary>
	/// A null characterTexture leaves _MainTex unchanged; _BRDFTex is set only for shaders that
	/// declare it, so shaders without a BRDF lookup still work.
	/// </summary>
	protected void SkinMaterial(CharacterCustomization customization, Material material)
	{
		if (customization.characterTexture != null)
		{
			material.SetTexture("_MainTex", customization.characterTexture);
		}
		
		// need to check if the shader uses a BRDF lookup texture
		if (material.HasProperty("_BRDFTex"))
		{
			material.SetTexture("_BRDFTex", BRDFTexture);
		}
	}
	
	public PlayerDummy BuildIntroductionPlayer(bool createEmptyBloodTexture = false)
	{
		// The intro dummy always uses the existing shared material and the intro controllers.
		return BuildDummyPlayer(DummyPlayerType.Introduction, createEmptyBloodTexture);
	}
	
	public PlayerDummy BuildMainMenuPlayer(bool createEmptyBloodTexture = false, bool reloadShader = false)
	{
		// Dropping the reference makes BuildDummyPlayer create a new material with the shader for
		// the current quality.
		if (reloadShader)
		{
			characterMaterial = null;
		}

		return BuildDummyPlayer(DummyPlayerType.MainMenu, createEmptyBloodTexture);
	}

	protected PlayerDummy BuildDummyPlayer(DummyPlayerType dummyType, bool createEmptyBloodTexture = false)
	{
		// The Fred override only applies to the main menu dummy, never to the intro dummy.
		CharacterCustomization customization = GetDummyCharacterCustomization(dummyType == DummyPlayerType.MainMenu && SHOW_ONLY_FRED);
		RuntimeAnimatorController bodyController = dummyType == DummyPlayerType.MainMenu ? mainMenuBodyController : introBodyController;
		
		// A missing controller is only logged; the null controller is still assigned to the body
		// below.
		if (!bodyController)
		{
			Debug.LogError ("Player body controller not found");
		}
		
		if (characterMaterial == null)
		{
			characterMaterial = new Material(GetCharacterShader());
			characterMaterial.name = "Character Material";
			
			// Need to avoid blood renderer setting because we don't execute Initialize
			if (createEmptyBloodTexture)
			{
				// A 1x1 fully transparent texture; it is set only when the material is created in
				// this call, so an already existing shared material keeps its blood texture.
				Texture2D bloodTexture = new Texture2D(1, 1);
				bloodTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0f));
				bloodTexture.Apply();
				
				characterMaterial.SetTexture("_BloodTex", bloodTexture);
			}
		}
		
		GameObject bodyPrefab = customization.bodyPrefab;
		GameObject snowboardPrefab = customization.snowboardPrefab;
		
		// The dummy root is a new empty object rather than a prefab instance, and it is returned
		// even when the build fails.
		GameObject playerGameObject = new GameObject("Dummy Player");
		PlayerDummy dummyInstance = playerGameObject.AddComponent<PlayerDummy>();
		
		if(bodyPrefab && snowboardPrefab)
		{			
			AvatarBody bodyInstance = (Instantiate(bodyPrefab) as GameObject).GetComponent<AvatarBody>();
			SkinMaterial(customization, characterMaterial);
			SetRecursiveMaterial(bodyInstance.transform, characterMaterial);
			bodyInstance.name = "Body";
			bodyInstance.transform.parent = playerGameObject.transform;
			bodyInstance.transform.localPosition = Vector3.zero;
			
			// Dummies get no ragdoll; unparenting takes the ragdoll out of the dummy immediately,
			// since Destroy is deferred to the end of the frame.
			if(bodyInstance.ragdoll)
			{
				bodyInstance.ragdoll.transform.parent = null;
				Destroy(bodyInstance.ragdoll);
			}
			
			if(bodyInstance.gameObject.GetComponent<Animator>())
			{
				bodyInstance.gameObject.GetComponent<Animator>().runtimeAnimatorController = bodyController;
			}
			else
			{
				Debug.LogError("Body has no animator!");
			}
			

			AvatarHead headInstance = BuildHead(customization, GetHeadParent(bodyInstance), bodyInstance.headBindPoint.transform, characterMaterial);

			// Head controllers come from the head prefab itself, chosen by the same dummy type as
			// the body controller.
			RuntimeAnimatorController headController = dummyType == DummyPlayerType.MainMenu ? headInstance.mainMenuController : headInstance.introController;

			if(headInstance.gameObject.GetComponent<Animator>())
			{
				headInstance.gameObject.GetComponent<Animator>().runtimeAnimatorController = headController;
			}
			else
			{
				Debug.LogError("Head has no animator!");
			}

			// The head's own PlayerAvatarHeadAnimation script is removed, leaving only the
			// Animator and the controller assigned above on the head.
			if(headInstance.gameObject.GetComponent<PlayerAvatarHeadAnimation>())
			{
				Destroy(headInstance.gameObject.GetComponent<PlayerAvatarHeadAnimation>());
			}

			GameObject scarfInstance = BuildScarf(customization, bodyInstance, headInstance);

			AvatarSnowboard snowboardInstance = BuildSnowboard(customization, bodyInstance);

			bodyInstance.bodyMesh.renderer.enabled = true;
			bodyInstance.bodyMesh.gameObject.SetActive(true);
			
			bodyInstance.gameObject.SetActive(true);

			// PlayerDummy keeps references to each part plus copies of the conflict lists, because
			// Clean below destroys the AvatarBody and AvatarHead components that own the
			// originals.
			dummyInstance.scarf = scarfInstance;
			dummyInstance.snowboard = snowboardInstance.gameObject;
			dummyInstance.head = headInstance.gameObject;
			dummyInstance.body = bodyInstance.gameObject;
			dummyInstance.hat = headInstance.hatInstance;
			dummyInstance.playerNameSubtext = bodyInstance.bodySubtext;
			dummyInstance.scarfConflicted = new List<GameObject>();

			foreach(GameObject item in  bodyInstance.scarfConflictedObjects)
			{
				dummyInstance.scarfConflicted.Add(item);
			}

			dummyInstance.hatConflicted = new List<GameObject>();
			
			foreach(GameObject item in  headInstance.hatConflictedObjects)
			{
				dummyInstance.hatConflicted.Add(item);
			}
			
			// The body's bodyOffset object is destroyed for dummies only; player and ghost bodies
			// keep it.
			Destroy(bodyInstance.bodyOffset.gameObject);
			Clean(bodyInstance, headInstance);
		}
		else
		{
			Debug.LogError("Failed to build dummy character");
		}

		return dummyInstance;
	}

	public static void RecursiveReskin(Transform t, Texture texture, bool overrideOnlyIfTextureIsEqual = false)
	{
		// Walks t and all of its descendants, giving each renderer a pooled material instance
		// carrying the new main texture.
		Renderer renderer = t.gameObject.renderer;
		
		// Particle renderers are left alone, and so is a renderer whose sharedMaterial
		// MaterialInstancePool already reports as an instance; children are still visited in both
		// cases.
		if(renderer && ! (renderer is ParticleSystemRenderer) && !MaterialInstancePool.Instance.MaterialIsInstance(renderer.sharedMaterial))
		{			
			Material material = MaterialInstancePool.Instance.GetMaterialInstance(renderer.sharedMaterial);
			renderer.sharedMaterial = material;
			
			if(material.HasProperty("_MainTex"))
			{
				// In override-only-if-equal mode the texture is replaced only when the current one
				// has the same name as the new one; a material with no current texture is set
				// unconditionally.
				if (overrideOnlyIfTextureIsEqual && material.GetTexture("_MainTex") != null)
				{
					if (material.GetTexture("_MainTex").name == texture.name)
					{
						material.SetTexture("_MainTex", texture);
					}
				}
				else
				{
					material.SetTexture("_MainTex", texture);
				}
			}
		}
		
		for (int i = 0; i < t.childCount; i++)
		{
			RecursiveReskin(t.GetChild(i), texture, overrideOnlyIfTextureIsEqual);
		}
	}
	
	protected static void SetRecursiveMaterial(Transform t, Material m)
	{
		// A transform tagged Gore or Blood keeps its material, and its whole subtree is skipped as
		// well.
		if ((t.tag == "Gore") || (t.tag == "Blood")) return;
		
		if (t.gameObject.renderer)
		{
			t.gameObject.renderer.sharedMaterial = m;
		}
		
		for (int i = 0; i < t.childCount; i++)
		{
			SetRecursiveMaterial(t.GetChild(i), m);
		}
	}
	
	public void Clean(AvatarBody body, AvatarHead head)
	{
		// Lets the body and head helpers clean up, then destroys only the AvatarBody and
		// AvatarHead components, not their GameObjects; Destroy is deferred, so the components
		// stay readable until the end of the frame.
		body.Clean();
		head.Clean();
		
		head.canPreview = false;
		
		Destroy(head);
		Destroy(body);
	}
	
	public Transform GetHeadParent(AvatarBody body)
	{
		// Rigs differ in whether a neck bone sits between spine and head; the direct path is tried
		// first, and null is returned when neither path exists.
		Transform headParent = body.bodySkeleton.Find("Character1_Hips/Character1_Spine/Character1_Head");
		if (headParent == null)
		{
			headParent = body.bodySkeleton.Find("Character1_Hips/Character1_Spine/Character1_Neck/Character1_Head");
		}
		
		return headParent;
	}

	public AvatarHead BuildHead(Transform headParent, Transform parentBindPoint, Material material, bool guiHead = false)
	{
		// Builds a head with the current shop selection, skipping hat material cloning.
		return BuildHead(GetCharacterCustomizationBySelectedShopItems(), headParent, parentBindPoint, material, guiHead);
	}

	public AvatarHead BuildGhostHead(GhostAvatarDescription description, Transform headParent = null, Transform parentBindPoint = null, bool guiHead = false, bool cloneMaterial = false)
	{
		// Each call makes a new material with blood disabled and skins it from the ghost's avatar
		// texture, so ghost heads never share the player material.
		CharacterCustomization customization = GetGhostCharacterCustomization(description);
		
		if (customization == null)
		{
			return null;
		}

		Material material = new Material(GetCharacterShader(false));
		material.name = "Ghost character head material";
		SkinMaterial(customization, material);

		return BuildHead(customization, headParent, parentBindPoint, material, guiHead, cloneMaterial);
	}
	
	public AvatarHead BuildPlayerHead(Transform headParent = null, Transform parentBindPoint = null, bool guiHead = false, bool cloneMaterial = false)
	{
		CharacterCustomization customization = GetCharacterCustomizationBySelectedShopItems();

		// Without cloning the head shares characterMaterial, so later skin changes on it show on
		// this head too; a clone gets its own copy with _TintColor reset to white, and the same
		// flag also clones the hat materials.
		Material material = characterMaterial;

		if(cloneMaterial)
		{
			material = new Material(material);

			if(material.HasProperty("_TintColor"))
			{
				material.SetColor("_TintColor", Color.white);
			}
		}

		return BuildHead(customization, headParent, parentBindPoint, material, guiHead, cloneMaterial);
	}
	
	public AvatarHead BuildHead(CharacterCustomization customization, Transform headParent, Transform parentBindPoint, Material material, bool guiHead = false, bool cloneHatMaterial = false)
	{
		// Returns null when there is no head prefab or the prefab lacks an AvatarHead component.
		if (!customization.headPrefab) return null;
		
		AvatarHead headInstance = (Instantiate(customization.headPrefab) as GameObject).GetComponent<AvatarHead>();
		if (!headInstance) return null;
		
		headInstance.name = "Head";
		
		// Without headParent the head stays at the scene root, so the zero local pose below is
		// then a world pose.
		if(headParent)
		{
			headInstance.transform.parent = headParent;
		}
		
		headInstance.transform.localPosition = Vector3.zero;
		headInstance.transform.localRotation = Quaternion.identity;

		headInstance.mesh.renderer.receiveShadows = selfShadows;
		if (headInstance.teeth && headInstance.teeth.renderer)
		{
			headInstance.teeth.renderer.receiveShadows = selfShadows;
		}

		// Aligns the head's own bind point with parentBindPoint: the rotation combines both bind
		// rotations, diff is where the head's bind point lands in the bind point's parent space,
		// and subtracting it moves that point onto the target. With a target at (0, 0.1, 0) and
		// the head bind point found at (0, -0.05, 0), the head goes to (0, 0.15, 0).
		if (parentBindPoint)
		{
			if(guiHead)
			{
				// Heads shown in the GUI are additionally scaled by the prefab's guiScale.
				headInstance.transform.localScale = parentBindPoint.localScale * headInstance.guiScale;
			}
			
			Quaternion localRotation = Quaternion.identity;
			
			localRotation = parentBindPoint.localRotation * headInstance.headBindPoint.localRotation;
			
			headInstance.transform.localRotation = localRotation;
			
			Vector3 diff = parentBindPoint.parent.InverseTransformPoint(headInstance.headBindPoint.position);
			headInstance.transform.localPosition = parentBindPoint.localPosition - diff;
		}
		
		if(headInstance.neckGore)
		{
			headInstance.neckGore.SetActive(false);
		}
		
		// With a null material the head keeps the prefab's own materials.
		if (material != null)
		{
			SetRecursiveMaterial(headInstance.transform, material);
		}
		
		// The head prefab must assign hatBindPoint; a hat is attached only when that object
		// carries an AvatarBindPoint.
		AvatarBindPoint hatBP = headInstance.hatBindPoint.GetComponent<AvatarBindPoint>();
		if (hatBP)
		{
			GameObject hatPrefab = customization.hatPrefab;
			
			if (hatPrefab)
			{
				// Create instance.
				GameObject hatInstance = Instantiate(hatPrefab) as GameObject;
				AvatarHat hatComp = hatInstance.GetComponent<AvatarHat>();
				
				// The high-quality swap and the receiveShadows update happen together, and only
				// when the hat provides a high-quality material.
				if(QualityManager.HasHighQualityShading() && hatComp.highQualityMaterial)
				{
					foreach(Renderer r in hatComp.renderers)
					{
						r.sharedMaterial = hatComp.highQualityMaterial;
						r.receiveShadows = selfShadows;
					}
				}

				// Cloning gives this hat its own material per renderer, so setting _TintColor to
				// white does not reach other hats using the originals.
				if(cloneHatMaterial)
				{
					foreach(Renderer r in hatComp.renderers)
					{
						r.sharedMaterial = new Material(r.sharedMaterial);

						if(r.sharedMaterial.HasProperty("_TintColor"))
						{
							r.sharedMaterial.SetColor("_TintColor", Color.white);
						}
					}
				}

				// As with the scarf, the hat is parented to the head so Bind's pose is
				// head-relative, then moved to the neck bone with its world pose kept, so it
				// follows that bone.
				hatInstance.transform.parent = headInstance.transform;
				hatInstance.name = hatPrefab.name;
				
				Texture hatSkin = customization.hatSkin;
				
				if(hatSkin)
				{
					RecursiveReskin(hatInstance.transform, hatSkin);
				}
				
				Bind(hatInstance.transform, hatBP, hatPrefab.name);
				
				hatInstance.transform.parent = headInstance.neckBone;
				headInstance.hatInstance = hatInstance;
				
				// Head objects that clash with a hat are deactivated.
				for (int i = 0; i < headInstance.hatConflictedObjects.Length; ++i) {
					headInstance.hatConflictedObjects[i].SetActive(false);
				}
			}
		}
		
		return headInstance;
	}
	
	public void Bind(Transform t, AvatarBindPoint bindPoint, string accessoryID)
	{
		// Copies a local pose from the bind point's entry for accessoryID, or from
		// primaryTransform when there is none; the pose is relative to t's current parent, so
		// callers parent t first.
		if(bindPoint)
		{
			AvatarBindPoint.DummyTransform corresponding = bindPoint.GetTransformByID(accessoryID);
			
			if (corresponding == null)
			{
				corresponding = bindPoint.primaryTransform;
			}

			t.localPosition = corresponding.localPosition;
			t.localRotation = corresponding.localRotation;
			t.localScale = corresponding.localScale;
		}
		else
		{
			t.localPosition = bindPoint.transform.localPosition;
			t.localRotation = bindPoint.transform.localRotation;
			t.localScale = bindPoint.transform.localScale;
		}
	}
	
	public void BindVehicle(Transform bodyTransform, Transform root, SelectedVehicleBindPoint vehicleBP, AvatarBindPoint bp, string accessoryID)
	{
		// Converts a bind offset from the body's frame into root's frame: a temporary transform is
		// placed under bodyTransform at the accessory's local pose, then reparented to root, which
		// keeps its world pose and yields the matching local pose to store on vehicleBP. When root
		// is the body itself the stored pose equals the original offset; with a null root
		// vehicleBP stays unchanged.
		Transform temporaryTransform = new GameObject().transform;
		
		AvatarBindPoint.DummyTransform t = bp.GetTransformByID(accessoryID);
		
		temporaryTransform.parent = bodyTransform;
		temporaryTransform.localPosition = t.localPosition;
		temporaryTransform.localRotation = t.localRotation;
		temporaryTransform.localScale = t.localScale;
		
		if(root)
		{
			temporaryTransform.parent = root;
			vehicleBP.localPosition = temporaryTransform.localPosition;
			vehicleBP.localRotation = temporaryTransform.localRotation;
			vehicleBP.localScale = temporaryTransform.localScale;
		}
		
		// The temporary object only served the frame conversion and is destroyed again.
		Destroy(temporaryTransform.gameObject);
	}
	
	/**
	 * AUTOWIRE PLAYER AVATAR COMPONENTS
	*/	
	public void BuildPlayerAvatar(PlayerAvatar protoPlayer, AvatarBody body, PlayerAvatarEffects fxContainer)
	{
		// Falls back to the first renderer below bodyMesh; its shared material becomes
		// playerMaterial, which for BuildPlayer bodies is the shared characterMaterial.
		Renderer bodyMeshRenderer = body.bodyMesh.renderer;
		
		if(!bodyMeshRenderer)
		{
			bodyMeshRenderer = body.bodyMesh.GetComponentInChildren<Renderer>();
		}
		protoPlayer.playerMaterial = bodyMeshRenderer.sharedMaterial;
		// Points at the ragdoll copy's spine rather than the animated body's.
		protoPlayer.avatarDeadTransformToFollow = FindTransformRecursive(body.ragdoll, "Character1_Spine");
		protoPlayer.fxContainer = fxContainer;
		fxContainer.avatar = protoPlayer;
		
		// wire character controller
		CharacterController ctrl = protoPlayer.GetComponent<CharacterController>();
		// The controller is configured before enabling, so it never runs with the prefab's capsule
		// values.
		SetCharacterControllerProps(ctrl);
		ctrl.enabled = true;
		
		// wire animation controller
		PlayerAvatarAnimation anim = protoPlayer.GetComponent<PlayerAvatarAnimation>();
		anim.avatarAnimator = body.GetComponent<Animator>();
		// The animator does not apply root motion; all animator references point at the body's
		// Animator.
		anim.avatarAnimator.applyRootMotion = false;
		
		// wire ragdoll
		AvatarRagdoll ragdoll = protoPlayer.GetComponent<AvatarRagdoll>();		
		ragdoll.avatarRagdollGameObject = body.ragdoll;
		ragdoll.avatarRagdollSkeletonRootTransform = FindTransformRecursive(body.ragdoll, "Character1_Reference");
	}
	
	public void SetCharacterControllerProps(CharacterController ctrl)
	{
		// Fixed player capsule: 60 degree slope limit, 0.3 step offset, radius 0.5 and height 2 in
		// world units.
		ctrl.slopeLimit = 60;
		ctrl.stepOffset	= 0.3f;
		ctrl.radius = 0.5f;
		ctrl.height = 2f;
	}
	
	public void CopyTransform(Transform tSrc, Transform tDst)
	{
		// Copies only the local pose, so the result depends on both transforms having comparable
		// parents.
		tDst.localPosition = tSrc.localPosition;
		tDst.localScale = tSrc.localScale;
		tDst.localRotation = tSrc.localRotation;
	}
	
	public Renderer ValidateBoneMesh(Transform bone)
	{
		// Only bones named Character1_ plus one word qualify; any other name yields null without
		// searching children.
		string boneName = ValidateBoneName(bone);
		
		if (boneName == null) 
		{
			return null;
		}
		
		for (int i = 0; i < bone.childCount; i++)
		{
			// Returns the first direct child not tagged Gore that has a Renderer and a name
			// containing Mesh; deeper descendants are not searched.
			if ((bone.GetChild(i).gameObject.tag != "Gore") && 
			    bone.GetChild(i).gameObject.GetComponent<Renderer>() && 
			    bone.GetChild(i).gameObject.name.Contains("Mesh"))
			{
				return bone.GetChild(i).gameObject.GetComponent<Renderer>();
			}
		}
		
		return null;
	}

	public string ValidateBoneName(Transform bone)
	{
		//	all bones must have an id that starts with Character1_
		//	this is actually how unity works. ugh.
		string[] split = bone.name.Split('_');
		
		// Character1_LeftArm returns LeftArm, while Character1_Left_Arm splits into three parts
		// and Hips into one, so both return null.
		if (split.Length == 2 && split[0] == "Character1") 
		{
			return split[1];
		}
			
		return null;	
	}
	
	public Vector3 TransformAABB(GameObject container, Bounds bounds)
	{
		// Returns the extent of a bounds box along the container's own axes. With an identity
		// rotation and bounds size (2, 4, 6) the result is (2, 4, 6); turned 90 degrees about Y,
		// right becomes a Z axis and forward an X axis, so the result is (6, 4, 2).
		Vector3 max = Vector3.zero;
		
		foreach(Vector3 corner in aabb)
		{
			Vector3 localVertex = Vector3.Scale(bounds.size, corner);
			
			Vector3 local = new Vector3
												(
												Mathf.Abs( Vector3.Dot( localVertex, container.transform.right)),
												Mathf.Abs( Vector3.Dot( localVertex, container.transform.up)),
												Mathf.Abs( Vector3.Dot( localVertex, container.transform.forward))
												);
			
			max = Vector3.Max( max, local);
		}
		
		return max;
	}
	
	public float GetMaxAbsComponent(Vector3 v)
	{
		// For (-3, 1, 2) this returns 3.
		return Mathf.Max(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
	}
	
	public Transform FindTransformRecursive(GameObject go, string boneName)
	{
		// Searches go and its descendants through GetComponentsInChildren without includeInactive,
		// comparing names without regard to case.
		Transform[] tranforms = go.GetComponentsInChildren<Transform>();
		for (int i = 0; i < tranforms.Length; i++)
		{
			// case insensitive comparison
			if (0 == String.Compare(boneName, tranforms[i].name, true))
			{
				// The matched transform is renamed to the exact requested casing, so later
				// exact-name checks such as the bone list in addJoint match it.
				tranforms[i].name = boneName; // for case insensitive
				return tranforms[i];
			}
		}
		return null;
	}
	
	public void SetupRagdoll(Avatar protoAvatar, AvatarBody body, AvatarHead head, AvatarSnowboard board, List<GameObject> goreObjects, GameObject scarf)
	{
		GameObject ragdollDummy = body.ragdoll;
		float footAngle = body.footAngle;
		float footWidthMultiplier = body.footWidthMultiplier;
		
		// The ragdoll copy is moved under the avatar; every bone lookup below searches this copy,
		// not the animated skeleton.
		body.ragdoll.transform.parent = protoAvatar.transform;
		
		// Find limbs
		Transform leftUpLeg = FindTransformRecursive(ragdollDummy, "Character1_LeftUpLeg");
		Transform leftLeg = FindTransformRecursive(ragdollDummy, "Character1_LeftLeg");
		Transform leftFoot = FindTransformRecursive(ragdollDummy, "Character1_LeftFoot");
		
		Transform rightUpLeg = FindTransformRecursive(ragdollDummy, "Character1_RightUpLeg");
		Transform rightLeg = FindTransformRecursive(ragdollDummy, "Character1_RightLeg");
		Transform rightFoot = FindTransformRecursive(ragdollDummy, "Character1_RightFoot");
		
		Transform spine = FindTransformRecursive(ragdollDummy, "Character1_Spine");
		Transform hips = FindTransformRecursive(ragdollDummy, "Character1_Hips");
		Transform headBone = FindTransformRecursive(ragdollDummy, "Character1_Head");
		
		Transform leftArm = FindTransformRecursive(ragdollDummy, "Character1_LeftArm");
		Transform leftForeArm = FindTransformRecursive(ragdollDummy, "Character1_LeftForeArm");
		Transform leftHand = FindTransformRecursive(ragdollDummy, "Character1_LeftHand");
		
		Transform rightArm = FindTransformRecursive(ragdollDummy, "Character1_RightArm");
		Transform rightForeArm = FindTransformRecursive(ragdollDummy, "Character1_RightForeArm");
		Transform rightHand = FindTransformRecursive(ragdollDummy, "Character1_RightHand");
		
		// Add rigidbodies to limbs
		addRigidBody(spine, 0.2f);
		addRigidBody (hips, 0.1f);
		addRigidBody(headBone, 0.2f);
		
		addRigidBody(rightArm, 0.1f);
		addRigidBody(rightForeArm, 0.2f);
		addRigidBody(rightHand, 0.1f);
		
		addRigidBody(leftArm, 0.1f);
		addRigidBody(leftForeArm, 0.2f);
		addRigidBody(leftHand, 0.1f);
		
		addRigidBody(rightUpLeg, 0.1f);
		addRigidBody(rightLeg, 0.1f);
		addRigidBody(rightFoot, 0.1f);
		
		addRigidBody(leftUpLeg, 0.1f);
		addRigidBody(leftLeg, 0.1f);
		addRigidBody(leftFoot, 0.1f);
		
		// Add joints to limbs
		AvatarRagdoll ragdoll = protoAvatar.GetComponent<AvatarRagdoll>();
		// Each joint sits on the child bone and connects to its parent's rigidbody, and an
		// infinite break force and torque keep it from ever breaking. Joints must come before
		// colliders because addJoint adds the AvatarRagdollMember that the collider helpers
		// register their collider on.
		addJoint (ragdoll, spine, hips, 		new Vector3(-1,0,0), 	new Vector3(0,-1,0),	new Vector3(0,-0.16f,0f),	-20f,		20f,	10f,	Mathf.Infinity);
		addJoint (ragdoll, headBone, spine, 	new Vector3(1,0,0), 	new Vector3(0,1,0), 	new Vector3(0,0,0), 		-40f, 		25f, 	25f, 	Mathf.Infinity);
		
		addJoint (ragdoll, rightArm, spine, 	new Vector3(0,0,-1), 	new Vector3(1,0,0), 	new Vector3(0,0,0), 		-70f, 		10f, 	50f, 	Mathf.Infinity);
		addJoint (ragdoll, rightForeArm, rightArm, 	new Vector3(0,-1,0), 	new Vector3(1,0,0), 	new Vector3(0,0,0), 		-90f, 		0f, 	0f, 	Mathf.Infinity);
		addJoint (ragdoll, rightHand, rightForeArm, 	new Vector3(0,-1,0),	new Vector3(1,0,0),		new Vector3(0,0,0),			-90f,		0f,		0f,		Mathf.Infinity);
		
		addJoint (ragdoll, leftArm, spine, 		new Vector3(0,0,1), 	new Vector3(-1,0,0), 	new Vector3(0,0,0), 		-70f, 		10f, 	50f, 	Mathf.Infinity);
		addJoint (ragdoll, leftForeArm, leftArm, 	new Vector3(0,1,0), 	new Vector3(-1,0,0), 	new Vector3(0,0,0), 		-90f, 		0f, 	0f, 	Mathf.Infinity);
		addJoint (ragdoll, leftHand, leftForeArm, 	new Vector3(0,1,0),		new Vector3(-1,0,0),	new Vector3(0,0,0),			-90f,		0f,		0f,		Mathf.Infinity);
		
		addJoint (ragdoll, rightUpLeg, hips, 		new Vector3(1,0,0), 	new Vector3(0,1,0), 	new Vector3(0,0,0), 		-20f, 		70f, 	30f, 	Mathf.Infinity);
		addJoint (ragdoll, rightLeg, rightUpLeg, 	new Vector3(1,0,0), 	new Vector3(0,1,0), 	new Vector3(0,0,0), 		-80f, 		0f, 	0f, 	Mathf.Infinity);
		addJoint (ragdoll, rightFoot, rightLeg, 	new Vector3(1,0,0),		new Vector3(0,1,0), 	new Vector3(0,0,0), 		10f, 		5f, 	0f, 	Mathf.Infinity);
		
		addJoint (ragdoll, leftUpLeg, hips, 		new Vector3(1,0,0), 	new Vector3(0,1,0), 	new Vector3(0,0,0), 		-20f, 		70f, 	30f, 	Mathf.Infinity);
		addJoint (ragdoll, leftLeg, leftUpLeg, 		new Vector3(1,0,0), 	new Vector3(0,1,0), 	new Vector3(0,0,0), 		-80f, 		0f, 	0f, 	Mathf.Infinity);
		addJoint (ragdoll, leftFoot, leftLeg, 		new Vector3(1,0,0),		new Vector3(0,1,0),		new Vector3(0,0,0),			10f,		0f,		0f,		Mathf.Infinity);

		// Add colliders
		
		// spine
		AddBoxCollider(spine, null);
		
		// hips
		AddBoxCollider(hips, null);

		// CAPSULIZING THE LEGS
		float legCapsuleRadius = 0.035f;

		// Since each call passes a next bone and the bone names contain an underscore, the center,
		// radius, height and direction given here are replaced inside AddCapsuleCollider; they
		// only apply when the next bone was not found.
		AddCapsuleCollider(rightUpLeg, rightLeg, new Vector3(0f, -0.075f, 0f), legCapsuleRadius, 0.15f, 1);
		
		AddCapsuleCollider(rightLeg, rightFoot, new Vector3(0f, -0.075f, 0f), legCapsuleRadius, 0.15f, 1);
		
		// The feet use mirrored angles, so a footAngle of 10 turns the right foot's box +10
		// degrees and the left one -10 degrees about world Y.
		AddFootCollider(rightFoot, footAngle, footWidthMultiplier);
		
		AddCapsuleCollider(leftUpLeg, leftLeg, new Vector3(0f, -0.075f, 0f), legCapsuleRadius, 0.15f, 1);
		
		AddCapsuleCollider(leftLeg, leftFoot, new Vector3(0f, -0.075f, 0f), legCapsuleRadius, 0.15f, 1);

		AddFootCollider(leftFoot, -footAngle, footWidthMultiplier);



		// Upper arms get capsules towards the forearms, and forearms get boxes aimed at the hands.
		AddCapsuleCollider(rightArm, rightForeArm, new Vector3(0.07f, 0f, 0f), legCapsuleRadius, 0.15f, 0);

		AddBoxCollider(rightForeArm, rightHand);

		AddCapsuleCollider(leftArm, leftForeArm, new Vector3(-0.07f, 0f, 0f), legCapsuleRadius, 0.15f, 0);

		AddBoxCollider(leftForeArm, leftHand);



		// The ragdoll board is cloned at the live board's world pose and then attached to the
		// ragdoll's right foot, copying the live board's local scale.
		AvatarSnowboard ragdollSnowboardInstance = (Instantiate(board.gameObject, board.transform.position, board.transform.rotation) as GameObject).GetComponent<AvatarSnowboard>();
		

		ragdollSnowboardInstance.transform.parent = rightFoot;
		ragdollSnowboardInstance.transform.localScale = board.transform.localScale;
		ragdollSnowboardInstance.name = "Ragdoll snowboard";
		

		// The board becomes a free rigid body with the same drag values as the limbs, on the
		// Ragdoll layer together with all its children.
		ragdollSnowboardInstance.gameObject.AddComponent<Rigidbody>();
		
		ragdollSnowboardInstance.rigidbody.drag = 0.3f;
		ragdollSnowboardInstance.rigidbody.angularDrag = 0.2f;
		SetLayerRecursively(ragdollSnowboardInstance.gameObject.transform, LayerMask.NameToLayer ("Ragdoll"));
		
		protoAvatar.GetComponent<AvatarRagdoll>().avatarRagdollSnowboardTransform = ragdollSnowboardInstance.transform;
		
		if (ragdollSnowboardInstance.gameObject.transform.Find("fxContainer"))
			Destroy(ragdollSnowboardInstance.gameObject.transform.Find("fxContainer").gameObject);
		// Only the clone's AvatarSnowboard component is destroyed; the board object and its mesh
		// stay on the ragdoll foot.
		Destroy(ragdollSnowboardInstance);
		
		// The collider is taken off the live board's mesh, not off the ragdoll copy.
		Destroy(board.mesh.collider);
		
		// The head is cloned at the live head's world pose, with the live head's lossy scale as
		// its local scale, then attached to the ragdoll head bone.
		AvatarHead ragdollHeadInstance = (Instantiate(head.gameObject, head.transform.position, head.transform.rotation) as GameObject).GetComponent<AvatarHead>();
		ragdollHeadInstance.transform.localScale = head.transform.lossyScale;
		ragdollHeadInstance.transform.parent = headBone;
		ragdollHeadInstance.name = "Head";
		
		// The sphere is centered on the live head mesh's world bounds center; addSphereCollider
		// converts that point into local space.
		Vector3 centerOfRagdollHeadMesh = head.mesh.renderer.bounds.center;
		
		// The prefab's colliderRadius grows with the largest scale axis: 0.1 with a scale of (1,
		// 1.2, 1) gives 0.12.
		float ragdollHeadColliderRadius = ragdollHeadInstance.colliderRadius * GetMaxAbsComponent(ragdollHeadInstance.transform.localScale);
		
		addSphereCollider(headBone, centerOfRagdollHeadMesh, ragdollHeadColliderRadius);
		
		if (ragdollHeadInstance.neckGore) 
		{
			// The neck gore is moved onto the head bone so it stays when the head clone's helper
			// is removed.
			ragdollHeadInstance.neckGore.transform.parent = headBone;
		}
		ragdollHeadInstance.Clean();
		// Only the AvatarHead component is destroyed after its own Clean; the head mesh stays on
		// the ragdoll bone.
		Destroy(ragdollHeadInstance);
		
		if (scarf)
		{
			// The scarf clone keeps the live scarf's world pose and lossy scale and is attached to
			// the ragdoll spine.
			GameObject scrafInstance = Instantiate(scarf, scarf.transform.position, scarf.transform.rotation) as GameObject;
			scrafInstance.transform.localScale = scarf.transform.lossyScale;
			scrafInstance.transform.parent = spine;
			scrafInstance.name = "Scarf";
		}
		
		// The body's gore objects start hidden.
		foreach (GameObject t in goreObjects) {
			t.SetActive(false);	
		}
	}
	
	public void SetLayerRecursively(Transform t, int layer)
	{
		// Sets the layer on t and every descendant; a null transform does nothing.
		if(t)
		{
			t.gameObject.layer = layer;
			
			for(int i=0; i<t.childCount; i++)
			{
				SetLayerRecursively(t.GetChild(i), layer);
			}
		}
	}
	
	
	public Rigidbody addRigidBody(Transform tranf, float mass)
	{
		// A missing bone returns null; an existing rigidbody on the bone is reused and
		// reconfigured instead of adding a second one.
		if (tranf == null)
		{
			return null;
		}	
		Rigidbody rb = tranf.gameObject.GetComponent<Rigidbody>();
		if (rb == null)
		{
			rb = tranf.gameObject.AddComponent<Rigidbody>();
		}
		
		rb.isKinematic = false;
		// Masses are passed in tenths, so 0.2 becomes 2 and 0.1 becomes 1.
		rb.mass = mass*10;
		rb.drag = 0.3f;
		rb.angularDrag = 0.2f;
		rb.collisionDetectionMode = CollisionDetectionMode.Discrete; 
		rb.gameObject.layer = LayerMask.NameToLayer ("Ragdoll");
		
		return rb;
	}

	public CharacterJoint addJoint(AvatarRagdoll ragdoll, Transform transfHost, Transform transfJointed, Vector3 axis, Vector3 swingAxis, Vector3 anchor, float lowLimit, float highLimit, float swingLimit, float breakForce)
	{
		// Returns null when either bone is missing; an existing CharacterJoint on the host is
		// reused.
		if (transfHost == null || transfJointed == null)
		{
			return null;
		}	
		CharacterJoint joint = transfHost.gameObject.GetComponent<CharacterJoint>();
		if (joint == null)
		{
			joint = transfHost.gameObject.AddComponent<CharacterJoint>();	
		}
		
		// transfJointed must already have a rigidbody, which SetupRagdoll guarantees by adding all
		// rigidbodies first.
		joint.connectedBody = transfJointed.rigidbody;
		joint.anchor = anchor;
		joint.axis = axis;
		joint.swingAxis = swingAxis;
		
		// Twist limits bound rotation about axis between lowLimit and highLimit degrees, and
		// swing1Limit bounds swing about swingAxis; all other limit settings keep their defaults.
		SoftJointLimit lowTwistLimit;			
		lowTwistLimit = new SoftJointLimit();
		lowTwistLimit.limit = lowLimit;
		joint.lowTwistLimit = lowTwistLimit;
		
		SoftJointLimit highTwistLimit;
		highTwistLimit = new SoftJointLimit();
		highTwistLimit.limit =	highLimit;
		joint.highTwistLimit = highTwistLimit;
		
		SoftJointLimit swing1Limit;
		swing1Limit = new SoftJointLimit();
		swing1Limit.limit = swingLimit;
		joint.swing1Limit = swing1Limit;
		
		joint.breakForce = breakForce;
		joint.breakTorque = breakForce;
		
		// Only these ten bones get an AvatarRagdollMember, so hips, hands and feet have none;
		// blood stretches only on the spine and head members.
		if(	transfHost.name == "Character1_Spine" ||
		   		transfHost.name == "Character1_Head" ||
		   		transfHost.name == "Character1_LeftForeArm" ||
		   		transfHost.name == "Character1_LeftArm" ||
		   		transfHost.name == "Character1_RightForeArm" ||
		   		transfHost.name == "Character1_RightArm" ||
		   		transfHost.name == "Character1_LeftUpLeg" ||
		   		transfHost.name == "Character1_LeftLeg" ||
		   		transfHost.name == "Character1_RightUpLeg" ||
		   		transfHost.name == "Character1_RightLeg")
		{
			AvatarRagdollMember ragdollMember = transfHost.gameObject.AddComponent<AvatarRagdollMember>();
			ragdollMember.stretchableBlood = (transfHost.name == "Character1_Spine" || transfHost.name == "Character1_Head");
		}
		return joint;
	}
	
	public void AddBoxCollider(Transform bone, Transform nextBone)
	{
		// Always creates a new child collider, so every call adds one even if the bone already has
		// a box.
		if (bone == null)
		{
			return;
		}
		
		Vector3 colliderCenter = Vector3.zero;
		Vector3 colliderSize = Vector3.zero;
		
		GameObject colliderGO = new GameObject("Collider");
		colliderGO.transform.parent = bone;
		colliderGO.transform.localPosition = Vector3.zero;
		colliderGO.transform.localRotation = Quaternion.identity;
		colliderGO.transform.localScale = Vector3.one;
		colliderGO.layer = LayerMask.NameToLayer ("Ragdoll");
		
		// The collider object is registered on the bone's AvatarRagdollMember when addJoint has
		// created one.
		if (bone.gameObject.GetComponent<AvatarRagdollMember>() != null)
		{
			bone.gameObject.GetComponent<AvatarRagdollMember>().MemberCollider = colliderGO;
		}
		
		Renderer boneMesh = ValidateBoneMesh(bone);
		
		Vector3 goScale = colliderGO.transform.lossyScale;
		
		// The inverse of the collider object's lossy scale, used to turn world-sized bounds into
		// local collider units; a scale of 2 halves the world size.
		Vector3 multiplier = new Vector3(1/goScale.x, 1/goScale.y, 1/goScale.z);
		
		// With a next bone the box is turned to face it, and each size component is the world
		// bounds size divided by that axis's lossy scale and projected onto the matching collider
		// axis; without a mesh the size stays zero.
		if (nextBone)
		{
			colliderGO.transform.LookAt(nextBone);
			
			if (boneMesh)
			{
				colliderSize = Vector3.forward * Vector3.Dot(boneMesh.bounds.size / goScale.z, colliderGO.transform.forward) + 
					                 Vector3.right * Vector3.Dot(boneMesh.bounds.size / goScale.x, colliderGO.transform.right) + 
						             Vector3.up * Vector3.Dot(boneMesh.bounds.size / goScale.y, colliderGO.transform.up);
						             
				colliderCenter = colliderGO.transform.InverseTransformPoint(boneMesh.bounds.center);
			}
		}
		else if (boneMesh)
		{
			// Without a next bone the box is world-aligned, so TransformAABB returns the bounds
			// size unchanged before the inverse scale is applied.
			colliderGO.transform.rotation = Quaternion.identity;
			colliderCenter = colliderGO.transform.InverseTransformPoint(boneMesh.bounds.center);
			colliderSize = Vector3.Scale(TransformAABB(colliderGO, boneMesh.bounds), multiplier);
		}
		
		// With no mesh found the box keeps zero center and size.
		BoxCollider collider = colliderGO.AddComponent<BoxCollider>();
		collider.center = colliderCenter;
		collider.size = colliderSize;
	}

	public void AddFootCollider(Transform bone, float angle, float widthMultiplier)
	{
		// A new foot box is fitted to the bone's mesh after turning angle degrees about world Y,
		// and without a mesh it stays at zero size.
		if (bone == null)
		{
			return;
		}
		
		Vector3 colliderCenter = Vector3.zero;
		Vector3 colliderSize = Vector3.zero;
		
		BoxCollider collider = bone.gameObject.GetComponent<BoxCollider>();
		
		if (collider == null)
		{
			GameObject colliderGO = new GameObject("Collider");
			colliderGO.transform.parent = bone;
			colliderGO.transform.localPosition = Vector3.zero;
			colliderGO.transform.localRotation = Quaternion.identity;
			colliderGO.transform.localScale = Vector3.one;
			colliderGO.layer = LayerMask.NameToLayer ("Ragdoll");
			
			if (bone.gameObject.GetComponent<AvatarRagdollMember>() != null)
			{
				bone.gameObject.GetComponent<AvatarRagdollMember>().MemberCollider = colliderGO;
			}
			
			Renderer boneMesh = ValidateBoneMesh(bone);
			
			Vector3 goScale = colliderGO.transform.lossyScale;

			Vector3 multiplier = new Vector3(1/goScale.x, 1/goScale.y, 1/goScale.z);
			
			if (boneMesh)
			{
				colliderGO.transform.rotation = Quaternion.Euler(Vector3.up * angle);
				colliderCenter = colliderGO.transform.InverseTransformPoint(boneMesh.bounds.center);
				
				colliderSize = Vector3.Scale(TransformAABB(colliderGO, boneMesh.bounds), multiplier);
				// Only the width along X is scaled by the body's footWidthMultiplier; height and
				// length follow the mesh.
				colliderSize = new Vector3(colliderSize.x * widthMultiplier, colliderSize.y, colliderSize.z);
			}
			
			collider = colliderGO.AddComponent<BoxCollider>();
		}
		
		collider.center = colliderCenter;
		collider.size = colliderSize;		
	}
	
	public void AddCapsuleCollider(Transform bone, Transform nextBone, Vector3 center, float radius, float height, int direction)
	{
		if (bone == null)
		{
			return;
		}
		
		CapsuleCollider collider = bone.gameObject.GetComponent<CapsuleCollider>();
		
		// A new capsule always goes on a child object; the passed values are kept unless a next
		// bone is given and the bone name contains an underscore.
		if (collider == null)
		{
			GameObject colliderGO = new GameObject("Collider");
			colliderGO.transform.parent = bone;
			colliderGO.transform.localPosition = Vector3.zero;
			colliderGO.transform.localRotation = Quaternion.identity;
			colliderGO.transform.localScale = Vector3.one;
			colliderGO.layer = LayerMask.NameToLayer ("Ragdoll");
			
			if (bone.gameObject.GetComponent<AvatarRagdollMember>() != null)
			{
				bone.gameObject.GetComponent<AvatarRagdollMember>().MemberCollider = colliderGO;
			}
			
			// The capsule then points at the next bone along its local Z axis (direction 2), with
			// a default radius of 0.01.
			if(nextBone && bone.name.IndexOf("_") >= 0)
			{
				colliderGO.transform.LookAt(nextBone);
				direction = 2;
				radius = 0.01f;
				
				Vector3 forward = nextBone.position - bone.position;
				
				Renderer boneMesh = ValidateBoneMesh(bone);
				// The bone-to-bone distance in the bone's own units: 0.4 apart at scale 1 gives
				// length 0.4, center (0, 0, 0.2) and height 0.41.
				float length = (nextBone.position - bone.position).magnitude / bone.lossyScale.z;
				
				center = Vector3.forward * length * 0.5f;
				height = length + radius;
				
				if (boneMesh)
				{
					// Vector3.Exclude drops the extents' component along the bone direction, so
					// the radius comes from the largest remaining extent, divided by the
					// collider's X scale.
					Vector3 clampedExtents = Vector3.Exclude(forward.normalized, boneMesh.bounds.extents);
					radius = GetMaxAbsComponent(clampedExtents) / colliderGO.transform.lossyScale.x;
					
					center = colliderGO.transform.InverseTransformPoint(boneMesh.bounds.center);
					// Height is the mesh size projected onto the bone direction in the collider's
					// Z units, replacing the distance-based value.
					height = Mathf.Abs(Vector3.Dot(forward.normalized, boneMesh.bounds.size)) / colliderGO.transform.lossyScale.z;

					height += radius * 0.15f; // add an arbitrary 15% overlap to the capsule heigh - registered as half from top and half from bottom
					
				}else{
					Debug.LogWarning("Warning: bone "+bone.name+"mesh not found. Capsule collider size will not be accurate");
				}
			}
			
			collider = colliderGO.AddComponent<CapsuleCollider>();
		}
		collider.center = center;
		collider.radius = radius;
		collider.height = height;
		collider.direction = direction;
	}
	
	public void addSphereCollider(Transform bone, Vector3 center, float radius)
	{
		if (bone == null) return;
		
		// Only a SphereCollider on the bone itself is reused; otherwise a world-aligned child
		// collider is made.
		SphereCollider collider = bone.gameObject.GetComponent<SphereCollider>();
		
		if (collider == null)
		{
			GameObject colliderGO = new GameObject("Collider");
			colliderGO.transform.parent = bone;
			colliderGO.transform.localPosition = Vector3.zero;
			colliderGO.transform.localScale = Vector3.one;
			colliderGO.transform.rotation = Quaternion.identity;
			colliderGO.layer = LayerMask.NameToLayer ("Ragdoll");

			if (bone.gameObject.GetComponent<AvatarRagdollMember>() != null)
			{
				bone.gameObject.GetComponent<AvatarRagdollMember>().MemberCollider = colliderGO;
			}
			
			collider = colliderGO.AddComponent<SphereCollider>();
			// The world point is converted to local space only for a new collider; a reused one
			// receives center unchanged.
			center = colliderGO.transform.InverseTransformPoint(center);
		}
		collider.center = center;
		collider.radius = radius;
	}
	
	/// <summary>
	/// Chooses between the intro and main menu animator controllers for body and head, and whether
	/// the Fred override can apply.
	/// </summary>
	protected enum DummyPlayerType
	{
		Introduction,
		MainMenu
	}

	#endregion
}
