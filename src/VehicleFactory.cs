/*
 * Loads and instantiates the bird, snowmobile, snowball and jetpack prefabs from Resources.
 * Initialize first records mission overrides from the current mob mission, either a shop gear item
 * or a fixed skin id per vehicle type. It then loads each prefab through GetVehiclePath, which
 * consults those overrides before the player's selected accessory. CreateVehicle prefers a prefab
 * from a CharacterCustomization and falls back to the cached prefab. It picks the skin texture by
 * the same override order, swaps in the high-quality material when quality allows and registers
 * the materials with the lightning manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Schema;

public class VehicleFactory : MonoBehaviorSingleton<VehicleFactory>
{
	/// <summary>
	/// Cached prefab per vehicle type; an entry may hold null when both the chosen and the default
	/// path fail to load.
	/// </summary>
	private Dictionary<VehicleType, GameObject> prefabs;
	/// <summary>
	/// Mission overrides by shop gear, whose unskinned accessory id and skin texture replace the
	/// player's selection for that vehicle type.
	/// </summary>
	private Dictionary<VehicleType, GearInfo> vehicleAliasGearInfo;
	/// <summary>
	/// Mission overrides by fixed skin id, used only when no gear override exists for the same
	/// type.
	/// </summary>
	private Dictionary<VehicleType, string> vehicleAliasSkinId;
	
	protected override void Initialize()
	{
		prefabs = new Dictionary<VehicleType, GameObject>();
		vehicleAliasGearInfo = new Dictionary<VehicleType, GearInfo>();
		vehicleAliasSkinId = new Dictionary<VehicleType, string>();

		// Update vehicle aliases for missions
		UpdateVehicleAliasFromMob();

		LoadVehicle(VehicleType.Bird);
		LoadVehicle(VehicleType.Snowmobile);
		LoadVehicle(VehicleType.Snowball);
		LoadVehicle(VehicleType.Jetpack);
	}

	public GearInfo GetVehicleAliasGearInfo(VehicleType vehicleType)
	{
		if(vehicleAliasGearInfo.ContainsKey(vehicleType))
		{
			return vehicleAliasGearInfo[vehicleType];
		}

		return null;
	}

	private void UpdateVehicleAliasFromMob()
	{
		if(GameModeManager.GetMode() == GameMode.Mob)
		{
			int shopItemId;
			// A gear override needs a mission vehicle that is set and a shop item id that parses
			// as an integer; if the shop item is not a GearInfo, nothing is recorded.
			if(MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle != FredMobVehicleType.NONE
			   && (int)MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle != 0
			   && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.VehicleShopItemId != string.Empty
			   && int.TryParse(MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.VehicleShopItemId, out shopItemId))
			{
				ItemInfo itemInfo = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(shopItemId);
				if (itemInfo is GearInfo)
				{
					GearInfo gearInfo = (GearInfo)itemInfo;
					switch (MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle)
					{
					case FredMobVehicleType.BIRD:
						vehicleAliasGearInfo[VehicleType.Bird] = gearInfo;
						break;
						
					case FredMobVehicleType.JETPACK:
						vehicleAliasGearInfo[VehicleType.Jetpack] = gearInfo;
						break;
						
					case FredMobVehicleType.SNOWBALL:
						vehicleAliasGearInfo[VehicleType.Snowball] = gearInfo;
						break;
						
					case FredMobVehicleType.SNOWMOBILE:
						vehicleAliasGearInfo[VehicleType.Snowmobile] = gearInfo;
						break;
					}
				}
			}

			// This skin override is set independently of the gear override; when both exist for
			// the jetpack, the gear one takes precedence in GetVehiclePath and CreateVehicle.
			if(MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.BombType == FredMobBombType.TIMED_BOMB_MISSION)
			{
				vehicleAliasSkinId[VehicleType.Jetpack] = VehicleSkinIds.BOMB_JETPACK_SKIN_ID;
			}
		}
	}
	
	public void ReloadVehicles()
	{
		// Initialize recreates all three dictionaries, so overrides and prefabs from the previous
		// mission are dropped before being rebuilt.
		Initialize();
	}
	
	public string GetVehiclePath(VehicleType vehicleType)
	{
		string vehicleId;

		// Example: in a timed bomb mission with no jetpack gear override, Jetpack resolves to
		// "Character/Jetpack/BombJetpack".
		if(vehicleAliasGearInfo.ContainsKey(vehicleType))
		{
			vehicleId = MonoBehaviorSingleton<AccessoryManager>.Instance.GetAccessoryUnskinned(vehicleAliasGearInfo[vehicleType]);
		}
		else if(vehicleAliasSkinId.ContainsKey(vehicleType))
		{
			vehicleId = vehicleAliasSkinId[vehicleType];
		}
		else if (vehicleType == VehicleType.Snowball)
		{
			// Snowball has no accessory type, so without a mission override it uses its default
			// prefab name.
			vehicleId = VehicleSkinIds.DEFAULT_SNOWBALL_SKIN_ID;
		}
		else
		{
			string accessoryType = GetVehicleAccesoryType(vehicleType);
			vehicleId = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessoryUnskinned(accessoryType);
		}
		
		string path = GetPrefabRootPath(vehicleType)+vehicleId;
		return path;
	}
	
	public void LoadVehicle(VehicleType vehicleType)
	{
		string path = GetVehiclePath(vehicleType);
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab != null)
		{
			prefabs[vehicleType] = prefab;
		}
		else
		{
			// Resources.Load returns null for a missing asset; the default path is tried next, and
			// if that also fails, the stored null makes CreateVehicle log a warning and return
			// null.
			Debug.LogWarning("Could not load vehicle prefab " + vehicleType + " in path '" + path + "', switching to default");
			string defaultPath = GetDefaultPrefabPath(vehicleType);
			prefabs[vehicleType] = Resources.Load(defaultPath) as GameObject;
		}
	}

	public Vehicle CreateVehicle(VehicleType vehicleType, CharacterCustomization customization = null)
	{
		return CreateVehicle(vehicleType, Vector3.zero, Quaternion.identity, customization);
	}

	public Vehicle CreateVehicle(VehicleType vehicleType, Vector3 pos, Quaternion rot, CharacterCustomization customization = null)
	{
		Vehicle vehicle = null;
		
		string accessoryType = GetVehicleAccesoryType(vehicleType);

		GameObject prefab = null;
		Texture skinTexture = null;
		
		bool setupSkin = false;

		// A customization supplies prefab and skin for snowmobile, jetpack and bird only; the skin
		// is applied only when both are present, and a missing prefab falls through to the cached
		// one below.
		if(customization != null)
		{
			switch(vehicleType)
			{
				case VehicleType.Snowmobile:
					prefab = customization.snowmobilePrefab;
					skinTexture = customization.snowmobileSkin;
					break;
					
				case VehicleType.Jetpack:
					prefab = customization.jetpackPrefab;
					skinTexture = customization.jetpackSkin;
					break;

				case VehicleType.Bird:
					prefab = customization.birdPrefab;
					skinTexture = customization.birdSkin;
					break;
			}

			if(prefab && skinTexture)
			{
				setupSkin = true;
			}
		}

		if(!prefab)
		{
			if (prefabs.ContainsKey(vehicleType))
			{
				prefab = prefabs[vehicleType];
			}

	        // Snowball, with an empty accessory type, gets no reskin on this path.
	        if (prefab && accessoryType != string.Empty)
	        {
	            if (vehicleAliasGearInfo.ContainsKey(vehicleType))
	            {
	                setupSkin = true;
	                skinTexture = MonoBehaviorSingleton<AccessoryManager>.Instance.GetAccessorySkinTexture(vehicleAliasGearInfo[vehicleType]);
	                if (skinTexture == null)
	                {
	                    // When the gear has no skin texture, its base texture is loaded instead.
	                    skinTexture = MonoBehaviorSingleton<AccessoryManager>.Instance.LoadBaseTexture(accessoryType, vehicleAliasGearInfo[vehicleType]);
	                }
	            }
	            else if (vehicleAliasSkinId.ContainsKey(vehicleType))
	            {
	                // A skin-id override already names the skinned prefab, so no texture is
	                // applied.
	                setupSkin = false;
	                skinTexture = null;
	            }
	            else
	            {
	                setupSkin = true;
	                skinTexture = MonoBehaviorSingleton<AccessoryManager>.Instance.GetSelectedAccessorySkinTexture(accessoryType);
	                if (skinTexture == null)
	                {
	                    // When the selected accessory has no skin texture, its base texture is
	                    // loaded instead.
	                    skinTexture = MonoBehaviorSingleton<AccessoryManager>.Instance.LoadSelectedBaseTexture(accessoryType);
	                }
	            }
	        }
		}


        if (prefab)
        {
			GameObject obj = (GameObject)Instantiate(prefab, pos, rot);
            vehicle = obj.GetComponent<Vehicle>();

            // Upgrade to high quality shader
            if (vehicle && vehicle.highQualityMaterial && QualityManager.HasHighQualityShading())
            {
                // Assigning through sharedMaterial sets the material on each renderer without
                // Unity creating a per-renderer copy.
                for (int i = 0; i < vehicle.vehicleRenderers.Length; i++)
                {
                    vehicle.vehicleRenderers[i].sharedMaterial = vehicle.highQualityMaterial;
                }
            }

			// Assign skin
			if(setupSkin && skinTexture)
            {
                CharBuilder.RecursiveReskin(vehicle.transform, skinTexture, true);
            }

			if (vehicle)
			{
	            vehicle.RegisterUsedMaterialsInLightningManager();
			}
        }
        else
        {
			Debug.LogWarning("Could not instantiate vehicle " + vehicleType);
        }
        
        // Null when no prefab was available or the instantiated object has no Vehicle component.
        return vehicle;
	}
	
	private static string GetDefaultPrefabPath(VehicleType vehicleType)
	{
        switch (vehicleType)
        {
            case VehicleType.Jetpack:
				return GetPrefabRootPath(vehicleType) + VehicleSkinIds.DEFAULT_JETPACK_SKIN_ID;
                
			case VehicleType.Snowmobile:
				return GetPrefabRootPath(vehicleType) + VehicleSkinIds.DEFAULT_SNOWMOBILE_SKIN_ID;
                
			case VehicleType.Bird:
				return GetPrefabRootPath(vehicleType) + VehicleSkinIds.DEFAULT_BIRD_SKIN_ID;
				
			case VehicleType.Snowball:
				return GetPrefabRootPath(vehicleType) + VehicleSkinIds.DEFAULT_SNOWBALL_SKIN_ID;
        }

		// Types outside the four cases get an empty path.
		return string.Empty;
	}

	/// <summary>
	/// The returned key names the player's accessory slot for AccessoryManager; an empty result
	/// makes CreateVehicle skip the skin lookup.
	/// </summary>
	public static string GetVehicleAccesoryType(VehicleType type)
	{
		switch (type)
		{
			case VehicleType.Jetpack:
				return "jetpackID";
				
			case VehicleType.Snowmobile:
				return "snowmobileID";
				
			case VehicleType.Bird:
				return "birdID";
				
			case VehicleType.Snowball:
				return string.Empty;
		}

		return string.Empty;
	}

	private static string GetPrefabRootPath(VehicleType vehicleType)
	{
		switch (vehicleType)
		{
			case VehicleType.Jetpack:
				return "Character/Jetpack/";
				
			case VehicleType.Snowmobile:
				return "Character/Snowmobile/";
				
			case VehicleType.Bird:
				return "Character/Bird/";
				
			case VehicleType.Snowball:
				return "Character/Snowball/";
		}
		
		return string.Empty;
	}
}
