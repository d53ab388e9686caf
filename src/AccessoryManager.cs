/*
 * Works out which model and texture resource paths belong to the equipped character and gear,
 * loads them through Resources, and frees the ones that changed. Shop supplies the current
 * character and gear. GetSelectedAccessoryPrefabValue turns a slot key into a raw prefab string,
 * falling back to mapArray. UnskinString and GetSkinFromString split that string at "_" into a
 * base name and a skin. The load methods record textures in loadedMap, keyed by base name or raw
 * value. Unload compares each slot with dirtyMap, frees the textures that changed, then stores the
 * current values for the next comparison.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Manager class to take care of accessorize behaviors (selecting avatar, hats, snowboards, jetpacks, etc)
/// </summary>
public class AccessoryManager : MonoBehaviorSingleton<AccessoryManager>
{
	/// <summary>
	/// Slot keys: they are the keys of mapArray and dirtyMap and the case labels of the switches
	/// below.
	/// </summary>
	public const string HAT_KEY = "hatID";
	public const string SCARF_KEY = "scarfID";
	public const string SNOWBOARD_KEY = "snowboardID";
	public const string BODY_KEY = "bodyID";
	public const string HEAD_KEY = "headID";
	public const string JETPACK_KEY = "jetpackID";
    public const string SNOWMOBILE_KEY = "snowmobileID";
	public const string BIRD_KEY = "birdID";
	public const string AVATAR_SKIN_KEY = "skinID";
	
	/// <summary>
	/// Names listed here contain "_" but are never split: UnskinString returns them whole and
	/// GetSkinFromString returns empty.
	/// </summary>
	public static string[] IGNORE_AS_SKIN = new string[] { "Skull_Base" };
	
	// This is used to quickly get the equipped information from the inventory
	public bool editMode = true;
	/// <summary>
	/// Default raw value per slot, returned by GetSelectedAccessoryPrefabValue when the shop gives
	/// nothing. Its order also drives IsDirty and Unload. An empty default makes
	/// GetSelectedAccessoryPrefab return null for that slot, so no hat or scarf is shown.
	/// </summary>
	public KeyValue[] mapArray = new KeyValue[] { 
			new KeyValue(HAT_KEY, string.Empty), 
			new KeyValue(SCARF_KEY, string.Empty), 
			new KeyValue(SNOWBOARD_KEY, "Basic"), 
			new KeyValue(BODY_KEY, "Fred"), 
			new KeyValue(HEAD_KEY, "Fred"), 
			new KeyValue(JETPACK_KEY, "BasicJetpack"), 
			new KeyValue(SNOWMOBILE_KEY, "BasicSnowmobile"), 
			new KeyValue(BIRD_KEY, "Bird"), 
			new KeyValue(AVATAR_SKIN_KEY, string.Empty) };
	
	/// <summary>
	/// This is a map of what textures have been loaded.
	/// Used to show only the materials that were loaded
	/// </summary>
	private Dictionary<string, Object> loadedMap = new Dictionary<string, Object>();
	
	/// <summary>
	/// This is a map of what has been loaded into the game.
	/// Used to check before and after scene changes
	/// </summary>
	private Dictionary<string, string> dirtyMap = new Dictionary<string, string>();

	/// <summary>
	/// Nothing to set up; loadedMap is filled by the load methods and dirtyMap by Unload.
	/// </summary>
	protected override void Initialize () 
	{
	}

	/// <summary>
	/// Checks to see if we can load the accesory skins
	/// </summary>
	protected void ValidateAll() 
	{
		// Avatars are checked before gear; each pass frees what it loaded when it ends.
		ValidateAvatars();
		ValidateGearType();
	}
	
	/// <summary>
	/// Loads the body model, head model and texture of every enabled avatar only to log the missing
	/// ones; the texture is unloaded right after the check.
	/// </summary>
	protected void ValidateAvatars()
	{
		ItemInfo[] ary = Shop.Instance.GetItemsByType("Character");
		
		foreach(ItemInfo item in ary)
		{
			if(item is AvatarInfo && item.Enabled)
			{
				AvatarInfo avInfo = (AvatarInfo)item;
				string body = avInfo.Prefab;
				string head = avInfo.Head;
				
				// @note We use Base as avatars in farm do not have any skin in 1.0
				string bodyPath = "Character/Body/" + body + "_Body_Base";
				string headPath = "Character/Head/" + head + "_Head_Base";
				
				string bodyTexturePath = string.Empty;
				// A null Skin is treated as empty, so the base texture path is checked instead.
				string skinTexturePath = avInfo.Skin == null ? string.Empty : avInfo.Skin;
				
				// Load Body Texture
				string bodySkin = UnskinString(body);
				bodyTexturePath = "Character/Texture/Avatar/" + bodySkin;
				
				Object bodyObject = Resources.Load(bodyPath);
				Object headObject = Resources.Load(headPath);
				
				if(bodyObject == null)
				{
					UnityEngine.Debug.LogError("Avatar body " + body + " does not exist");
				}
				
				if(headObject == null)
				{
					UnityEngine.Debug.LogError("Avatar head " + head + " does not exist");
				}
				
				Object skinObject = null;
				// With a skin the texture is Character/Skin/<Skin>; without one it is
				// Character/Texture/Avatar/<Prefab>, with the skin suffix removed from Prefab.
				if(skinTexturePath != string.Empty)
				{
					skinObject = Resources.Load("Character/Skin/" + skinTexturePath);
				}
				else
				{
					skinObject = Resources.Load(bodyTexturePath);
				}
				
				if (skinObject == null) {
					if(skinTexturePath != string.Empty)
					{
						UnityEngine.Debug.LogError("Avatar skin does not exist: " + skinTexturePath);
					}
					else
					{
						UnityEngine.Debug.LogError("Avatar base texture does not exist: " + bodySkin);
					}
				}
				else
				{
					// Unload memory
					Resources.UnloadAsset(skinObject);
				}
			}
		}
		
		// Lets Unity free the body and head models, on which UnloadAsset is never called.
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// For each enabled "Gear" item, maps its Tag to a folder and loads the unskinned model. For
	/// tags other than Hat and Snowboard it also loads a texture: the skin from Character/Skin when
	/// the prefab has one, otherwise the base texture under Character/Texture/&lt;folder&gt;.
	/// </summary>
	protected void ValidateGearType() 
	{
		ItemInfo[] gearInfos = Shop.Instance.GetItemsByType("Gear");
		
		foreach(ItemInfo itemInfo in gearInfos)
		{
			if(itemInfo is GearInfo && itemInfo.Enabled)
			{
				GearInfo gearInfo = (GearInfo)itemInfo;
				
				string resourcePath = "Character/";
				string texturePath = "Character/Texture/";
				string resourceTagPath = string.Empty;
				
				switch(gearInfo.Tag)
				{
					case "Hat" : resourceTagPath += "Hat/"; break;
					case "Scarf" : resourceTagPath += "Scarf/"; break;
					case "Snowmobile" : resourceTagPath += "Snowmobile/"; break;
					case "Jetpack" : resourceTagPath += "Jetpack/"; break;
					case "AirMount" : resourceTagPath += "Bird/"; break;
					case "Snowboard" : resourceTagPath += "Snowboard/"; break;
                    // An unknown Tag skips only this gear item; later gear is still checked and
                    // the UnloadUnusedAssets call below still runs.
                    default: continue;
				}
					
				string skinnedPrefab = gearInfo.Prefab;
				// E.g. Prefab "Basic_Regular" gives prefab "Basic" and skin "Regular", so a
				// snowboard model loads from Character/Snowboard/Basic.
				string prefab = UnskinString(skinnedPrefab);
				string skin = GetSkinFromString(skinnedPrefab);
				
				Object prefabObj = Resources.Load(resourcePath + resourceTagPath + prefab);
				if(prefabObj == null) 
				{
					UnityEngine.Debug.LogError("Resource does not exist: " + resourcePath + resourceTagPath + skinnedPrefab);
				}

				// Hats and snowboards get only the model check.
				if(gearInfo.Tag != "Hat" && gearInfo.Tag != "Snowboard")
				{
					Object skinObj = null;
					if(skin != string.Empty)
					{
						skinObj = Resources.Load("Character/Skin/" + skin);
					}
					else
					{
						skinObj = Resources.Load(texturePath + resourceTagPath + prefab);
					}
					
					if(skinObj == null)
					{
						if(skin != string.Empty)
						{
							UnityEngine.Debug.LogError("Resource does not exist: Character/Skin/" + skin);
						}
						else
						{
							UnityEngine.Debug.LogError("Resource does not exist: " + texturePath + resourceTagPath + prefab);
						}
					}
					else
					{
						Resources.UnloadAsset(skinObj);
					}
				}
			}
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Get the character body that the player currently wears.
	/// @note we can only use this to identify the following for the HUD
	/// Body texture
	/// Head texture
	/// 
	/// @note this shouldn't be used to identify body texture for the HUD
	/// </summary>
	/// <returns></returns>
	public string GetPlayerBodyName()
	{
		// Strips the skin suffix from the character's Prefab, e.g. "Fred_Regular" gives "Fred".
		AvatarInfo avInfo = Shop.Instance.GetCurrentCharacter();
			
		if(avInfo != null)
		{
			return UnskinString(avInfo.Prefab);
		}
		
		// If null, we will just default back to Fred
		return "Fred";
	}
	
	public string GetPlayerName()
	{
		// Returns Name as stored, with no splitting.
		AvatarInfo avInfo = Shop.Instance.GetCurrentCharacter();
			
		if(avInfo != null)
		{
			// No need to do this unskinned thing. Eg. Mountainman_01
			return avInfo.Name;
		}
		
		// If null, we will just default back to Fred
		return "Fred";
	}
	
	/// <summary>
	/// Turns a slot key into its raw prefab string. Character slots read Skin, Prefab or Head from
	/// the current avatar. Gear slots read the current gear and count it only if Equipped. When
	/// nothing is found, the mapArray default is used; a key that is not in mapArray gives an empty
	/// string.
	/// </summary>
	protected string GetSelectedAccessoryPrefabValue(string accesoryType)
	{
		AvatarInfo avInfo = Shop.Instance.GetCurrentCharacter();
		GearInfo gearInfo = null;
		string retValue = null;
		
		switch(accesoryType)
		{
			case HAT_KEY:
				gearInfo = Shop.Instance.GetCurrentHat();
				break;
			
			case SCARF_KEY:
				gearInfo = Shop.Instance.GetCurrentScarf();
				break;
			
			case SNOWBOARD_KEY:
				gearInfo = Shop.Instance.GetCurrentSnowboard();
				break;
			
			case AVATAR_SKIN_KEY:
				if(avInfo != null)
				{
					retValue = avInfo.Skin;
				}
				break;
			
			case BODY_KEY:
				if(avInfo != null)
				{
					retValue = avInfo.Prefab;
				}
				break;
			
			case HEAD_KEY:
				if(avInfo != null)
				{
					retValue = avInfo.Head;
				}
				break;
				
			case JETPACK_KEY:
				gearInfo = Shop.Instance.GetCurrentJetpack();
				break;
			
		    case SNOWMOBILE_KEY:
                gearInfo = Shop.Instance.GetCurrentSnowmobile();
                break;
            
			case BIRD_KEY:
				gearInfo = Shop.Instance.GetCurrentAirMount();
				break;
		}
			
		// Missing or unequipped gear leaves retValue null, so the default below applies. The same
		// happens for a character slot whose avatar is null or whose field is null.
		if(gearInfo != null && gearInfo.Equipped)
		{
			retValue = gearInfo.Prefab;
		}
		
		// If both is still empty
		// We will use the one that is created on the inspector
		if(retValue == null)
		{
			// Linear search; the first entry with a matching key wins.
			foreach(KeyValue keyValue in mapArray)
			{
				if(keyValue.key == accesoryType)
				{
					return keyValue.value;
				}
			}
			
			return string.Empty;
		}
			
		return retValue;
	}
	
	/// <summary>
	/// Get the skin that the accessory currently has.
	/// Empty if nothing was detected
    /// @NOTE we must ensure that "_" is in the format "Basic_Regular" and not "Basic_Owl_Blue"
	/// </summary>
	/// <param name="accesoryType"></param>
	/// <returns></returns>
	public string GetSelectedAccessorySkin(string accesoryType)
	{
		// For AVATAR_SKIN_KEY the raw value is already a skin name, so it is returned without
		// splitting. For other slots only the part after "_" is returned.
		string prefabValue = GetSelectedAccessoryPrefabValue(accesoryType);
		string skin = GetSkinFromString(prefabValue);
		if(accesoryType == AVATAR_SKIN_KEY)
		{
			//then simply return the value of the avatar skin, we don't need to unskin it
			return prefabValue; 
		}
			
		return skin;
	}
	
	/// <summary>
	/// This will take the GearInfo and get the skinned prefab.
	/// Assumption is that GearInfo is not tampered and still
	/// represents what the server has, as the server will not return
	/// unskinned versions.
	/// </summary>
	/// <param name="gearInfo"></param>
	/// <returns></returns>
	public string GetAccessorySkin(GearInfo gearInfo)
	{
		// Character items store the skin name itself in Prefab. Other items store "base_skin", so
		// only the part after "_" is returned.
		string prefab = gearInfo.Prefab;
		
		if (gearInfo.Type == "Character") {
			return prefab;
		}
		
		return GetSkinFromString(prefab);
	}

	/// <summary>
	/// Removes the skin from the string
	/// will return empty if skin does not exist
	/// @note there is a special case where some accessories does have an "_" but doesn't belong to a skin
    /// @note these accessories do not have their color variations by default
	/// </summary>
	/// <param name="s"></param>
	/// <returns></returns>
	public static string UnskinString(string s)
	{
		// Returns the text before the first "_": "Basic_Regular" gives "Basic" and "Owl_Brown_01"
		// gives "Owl". A string without "_" is returned unchanged, and null is returned as null.
		if(System.Array.IndexOf(IGNORE_AS_SKIN, s) >= 0)
		{
			return s;
		}
		
		string ret = s;
		string[] split;
		
		if(ret != null && ret.Contains("_"))
		{
			split = ret.Split('_');
			// Split always yields at least one element, so split[0] exists.
			if(split.Length > 0)
			{
				ret = split[0];
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Gets the skin from string
	/// Will return empty if unable to split.
	/// @note We only take 2 values instead of 3
	/// Eg. Owl_Brown_01, this is invalid so r
	/// </summary>
	/// <param name="s"></param>
	public static string GetSkinFromString(string s)
	{
		// Returns the part after "_" only when there is exactly one "_": "Basic_Regular" gives
		// "Regular". "Owl_Brown_01", "Basic" and null all give an empty string.
		if(System.Array.IndexOf(IGNORE_AS_SKIN, s) >= 0)
		{
			return string.Empty;
		}
		
		string ret = s;
		string[] split;
		
		// There are cases such as Basic_Regular, where we will need to return Regular
		if(ret != null && ret.Contains("_"))
		{
			split = ret.Split('_');
			if(split.Length == 2)
			{
				// Only return this if the length is 2
				// Otherwise, return it as Empty regardless
				ret = split[1];
				return ret;
			}
		}
		
		// We don't have skins in this accessory if there is no "_"
		return string.Empty;
	}
	
	/// <summary>
	/// Doing this to eliminate the need to know what it is is
	/// </summary>
	/// <param name="accesoryType"></param>
	/// <returns></returns>
	public string GetSelectedAccessoryUnskinned(string accesoryType)
	{
		string prefab = GetSelectedAccessoryPrefabValue(accesoryType);
		string deskinned = UnskinString(prefab);
		
		return deskinned;
	}
	
	/// <summary>
	/// Gets the GearInfo deskinned
	/// </summary>
	/// <param name="gearInfo"></param>
	/// <returns></returns>
	public string GetAccessoryUnskinned(GearInfo gearInfo)
	{
		string prefab = gearInfo.Prefab;
		string deskinned = UnskinString(prefab);
		return deskinned;
	}
	
	/// <summary>
	/// True when any slot's current raw value differs from the value Unload last recorded. Before
	/// the first Unload dirtyMap is empty, so the result is always false. Raw values are compared,
	/// so a change of skin alone counts.
	/// </summary>
	public bool IsDirty()
	{
		bool ret = false;
		
		foreach(KeyValue keyValue in mapArray)
		{
			string value = GetSelectedAccessoryPrefabValue(keyValue.key);
			
			// only track the loaded dictionary if the new value is not empty
			// we will only track new items that are not empty
			// Eg. ItemVlas will be null while backpack is null.
			if(dirtyMap.ContainsKey(keyValue.key) && value != dirtyMap[keyValue.key])
			{
				// It is dirty as our loaded map is different from the current map
				ret = true;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// This will unload anything that was changed from the dirty map
	/// @note comparing unskinned values
	/// </summary>
	public void Unload()
	{
		// The first call only fills dirtyMap, because no key is recorded yet. Later calls free the
		// old textures of every slot that changed. Every slot is then recorded, whether or not it
		// changed.
		foreach(KeyValue keyValue in mapArray)
		{
			string newValue = GetSelectedAccessoryPrefabValue(keyValue.key);
			
			if(dirtyMap.ContainsKey(keyValue.key) && newValue != dirtyMap[keyValue.key])
			{
				UnloadAccessoryTexture(dirtyMap[keyValue.key], newValue);
			}
			
			// Update the clean version so we can unload from here if it does exist
			dirtyMap[keyValue.key] = newValue;
		}
	}
	
	/// <summary>
	/// Compares the old and new accessory raw value.
	/// Unloads it if needed.
	/// </summary>
	/// <param name="oldAccessoryRaw"></param>
	/// <param name="newAccessoryRaw"></param>
	protected void UnloadAccessoryTexture(string oldAccessoryRaw, string newAccessoryRaw)
	{
		// Two separate checks. The skin texture, stored under the old raw value, is freed when the
		// skin changes. The base texture, stored under the unskinned name, is freed when the base
		// changes. E.g. "Basic_Regular" to "Basic_Red" frees only the skin, and "Basic_Regular" to
		// "Pro_Regular" frees only "Basic".
		UnityEngine.Debug.Log ("Unloading " + oldAccessoryRaw + ", new is " + newAccessoryRaw);
		
		// This is for the unskinned values
		string oldSkin = GetSkinFromString(oldAccessoryRaw);
		string newSkin = GetSkinFromString(newAccessoryRaw);
		
		if(oldSkin != string.Empty && oldSkin != newSkin && loadedMap.ContainsKey(oldAccessoryRaw))
		{
			UnityEngine.Debug.Log ("Unloading skin " + oldSkin);
			Resources.UnloadAsset(loadedMap[oldAccessoryRaw]);
			loadedMap.Remove(oldAccessoryRaw);
        }
		
		// This is for the skinned values
		string oldUnskin = UnskinString(oldAccessoryRaw);
		string newUnskin = UnskinString(newAccessoryRaw);
		
		// Unload the first
		if(oldUnskin != string.Empty && oldUnskin != newUnskin && loadedMap.ContainsKey(oldUnskin))
		{
			UnityEngine.Debug.Log ("Unloading unskinned " + oldUnskin);
			Resources.UnloadAsset(loadedMap[oldUnskin]);
			loadedMap.Remove(oldUnskin);
		}
	}
	
	/// <summary>
	/// Loads Character/Texture/&lt;folder&gt;/&lt;unskinned&gt;, e.g. SNOWBOARD_KEY with
	/// "Basic_Regular" loads Character/Texture/Snowboard/Basic. The unskinned key matches the base
	/// check in UnloadAccessoryTexture. The entry is written even when the load returned null.
	/// </summary>
	public Texture LoadSelectedBaseTexture(string accesoryType)
	{
		string accessory = GetSelectedAccessoryUnskinned(accesoryType);
		string accessoryPath = GetTexturePath(accesoryType);
		
		Texture2D tex2D = Resources.Load(accessoryPath + accessory) as Texture2D;
		if(tex2D == null)
		{
			UnityEngine.Debug.LogError("Texture does not exist: " + accessoryPath + " for unskinned: " + accessory);
		}
		
		// We wouldn't need to track this too much.
		// Assumption is that skins should not be a problem
		// 
		// @note this property will track the skin base only
		// Body_Brown_01 will include body skins like eyebrows and skin texture
		loadedMap[accessory] = tex2D;
		
		return tex2D;
	}
	
	/// <summary>
	/// Same as LoadSelectedBaseTexture but for a given gear, not the selected one; the folder still
	/// comes from the slot key.
	/// </summary>
	public Texture LoadBaseTexture(string accesoryType, GearInfo gearInfo)
	{
		string prefab = GetAccessoryUnskinned(gearInfo);
		string prefabPath = GetTexturePath(accesoryType);
		
		Texture2D tex2D = Resources.Load(prefabPath + prefab) as Texture2D;
		if(tex2D == null)
		{
			UnityEngine.Debug.LogError("Texture does not exist: " + prefabPath + " for unskinned: " + prefab);
		}
		
		// We wouldn't need to track this too much.
		// Assumption is that skins should not be a problem
		loadedMap[prefab] = tex2D;
		
		return tex2D;
	}
	
	/// <summary>
    /// Gets the character texture path for preloading
	/// This will always return the one that doesn't have a skin
	/// </summary>
	/// <param name="avInfo"></param>
	/// <returns></returns>
	public static string GetCharacterTexturePathFromAvatarInfo(AvatarInfo avInfo)
	{
		// special case, we only have farm characters as none skins, so we need to handle
		// them differently than other characters with specific skins
		if (string.IsNullOrEmpty(avInfo.Skin))
		{
			// Without a skin the base texture is used, under the unskinned Prefab.
			return "Character/Texture/Avatar/" + UnskinString(avInfo.Prefab);
		}
		
		return "Character/Skin/" + avInfo.Skin;
	}
	
	/// <summary>
	/// With a skin, returns Character/Skin/&lt;skin&gt;; otherwise the base texture under the Tag's
	/// folder. An unknown Tag gives an empty string.
	/// </summary>
	public static string GetTexturePathFromItemInfo(GearInfo gear)
	{
		string basePath = "Character/Texture/";
		string gearPath = string.Empty;
		
		switch(gear.Tag)
		{
			case "Hat" : gearPath += "Hat/"; break;
			case "Scarf" : gearPath += "Scarf/"; break;
			case "Snowmobile" : gearPath += "Snowmobile/"; break;
			case "Jetpack" : gearPath += "Jetpack/"; break;
			case "AirMount" : gearPath += "Bird/"; break;
			case "Snowboard" : gearPath += "Snowboard/"; break;
			default: return string.Empty;
		}
		
		string skinnedPrefab = gear.Prefab;
		string prefab = UnskinString(skinnedPrefab);
		string skin = GetSkinFromString(skinnedPrefab);
		
		if (string.IsNullOrEmpty(skin))
		{
			return basePath + gearPath + prefab;	
		}
		else
		{	
			return "Character/Skin/" + skin;
		}
	}
	
	/// <summary>
	/// Body and head share the Avatar/ folder. AVATAR_SKIN_KEY and unknown keys get no folder, only
	/// "Character/Texture/".
	/// </summary>
	public static string GetTexturePath(string accesoryType)
	{
		string retPath = "Character/Texture/";
		
		switch(accesoryType)
		{
			case HAT_KEY:
				retPath += "Hat/";
				break;
			case SCARF_KEY:
				retPath += "Scarf/";
				break;
			case SNOWBOARD_KEY:
				retPath += "Snowboard/";
				break;
			case BODY_KEY:
				retPath += "Avatar/";
				break;
			case HEAD_KEY:
				retPath += "Avatar/";
				break;
			case JETPACK_KEY:
				retPath += "Jetpack/";
				break;
			case SNOWMOBILE_KEY:
				retPath += "Snowmobile/";
				break;
			case BIRD_KEY:
				retPath += "Bird/";
				break;
		}
		
		return retPath;
	}
	
	/// <summary>
	/// The texture is not recorded in loadedMap, so Unload never frees it.
	/// </summary>
	public Texture GetAccessoryPrefabSkinTexture(string id)
	{
		string skin = GetSkinFromString(id);
		if(skin == string.Empty)
		{
			return null;
		}
		
		Texture2D tex2D = Resources.Load("Character/Skin/" + skin) as Texture2D;
		return tex2D;
	}
	
	/// <summary>
	/// Null means there is no skin, so the caller keeps the base texture.
	/// </summary>
	public Texture GetSelectedAccessorySkinTexture(string accesoryType)
	{
		string skin = GetSelectedAccessorySkin(accesoryType);
		if(skin == string.Empty)
		{
			// Just return the base texture, as it doesn't have any skin
			return null;
		}
		
		// Body will only have skins
		Texture2D tex2D = Resources.Load("Character/Skin/" + skin) as Texture2D;
		
		// Stored under the raw value, which is the key UnloadAccessoryTexture checks when the skin
		// changes.
		loadedMap[GetSelectedAccessoryPrefabValue(accesoryType)] = tex2D;
		return tex2D;
	}
	
	public Texture GetAccessorySkinTexture(GearInfo gearInfo)
	{
		string skin = GetAccessorySkin(gearInfo);
		if(skin == string.Empty)
		{
			// Just return the base texture, as it doesn't have any skin
			return null;
		}
		
		// Body will only have skins
		Texture2D tex2D = Resources.Load("Character/Skin/" + skin) as Texture2D;
		// Keyed by the raw Prefab, like the selected-skin entries.
		loadedMap[gearInfo.Prefab] = tex2D;
		return tex2D;
	}
	
	/// <summary>
	/// An empty unskinned value, such as the default hat, returns null before anything is loaded.
	/// Body and head load their _Base models, and the skin slot has no model.
	/// </summary>
	public GameObject GetSelectedAccessoryPrefab(string accesoryType)
	{
		string accessory = GetSelectedAccessoryUnskinned(accesoryType);
		if(accessory == string.Empty)
		{
			return null;
		}
		
		string accessoryPath = string.Empty;
		switch(accesoryType)
		{
			case HAT_KEY:
				accessoryPath = "Character/Hat/" + accessory;
				break;
			case SCARF_KEY:
				accessoryPath = "Character/Scarf/" + accessory;
				break;
			case SNOWBOARD_KEY:
				accessoryPath = "Character/Snowboard/" + accessory;
				break;
			case BODY_KEY:
				accessoryPath = "Character/Body/" + accessory + "_Body_Base";
				break;
			case HEAD_KEY:
				accessoryPath = "Character/Head/" + accessory + "_Head_Base";
				break;
			case JETPACK_KEY:
				accessoryPath = "Character/Jetpack/" + accessory;
				break;
			case SNOWMOBILE_KEY:
				accessoryPath = "Character/Snowmobile/" + accessory;
				break;
			case BIRD_KEY:
				accessoryPath = "Character/Bird/" + accessory;
				break;
			case AVATAR_SKIN_KEY:
				return null;
		}
		
		GameObject go = Resources.Load(accessoryPath) as GameObject;
		return go;
	}
	
	/// <summary>
	/// Gets the accessory prefab from GearInfo.
	/// We will use this to get the accessory prefab that was created
	/// so we can ensure the bones match with the new character.
	/// </summary>
	/// <param name="gear"></param>
	/// <returns></returns>
	public static GameObject GetAccessoryPrefabFromGearInfo(GearInfo gear)
	{
		// Loads the model from the Tag's folder by its unskinned name; null gear or an unknown Tag
		// gives null. The model is not tracked in loadedMap.
		if(gear == null)
		{
			return null;
		}
		
		string path = "Character/";
		
		switch(gear.Tag)
		{
			case "Hat": path += "Hat/"; break;
			case "Scarf": path += "Scarf/"; break;
			case "Snowmobile": path += "Snowmobile/"; break;
			case "Jetpack": path += "Jetpack/"; break;
			case "AirMount": path += "Bird/"; break;
			case "Snowboard": path += "Snowboard/"; break;
			default: return null;
		}
		
		path += UnskinString(gear.Prefab);
		return Resources.Load(path) as GameObject;
	}
	
	/// <summary>
	/// We will use this to change the one that we need.
	/// @note The value can be null so we don't want to null this one out
	/// </summary>
	[System.Serializable]
	public class KeyValue
	{
		/// <summary>
		/// Serializable, so mapArray entries can be edited in the Unity inspector.
		/// </summary>
		public string key;
		public string value;
			
		public KeyValue(string key, string value)
		{
			this.key = key;
			this.value = value;
		}
	}
}
