/*
 * The GUI3D skin table, shared by every panel and scene: the skins scenes list on this component
 * (added when it wakes), found by group and name or by id, plus skins registered on first
 * request, which are volatile: their texture is loaded from Resources (TexturesPath/Group/Name)
 * when an object shows them and unloaded when cleared or when their reference count drops to
 * zero. Instance finds the scene's component or makes one.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI3DGlobalParameters : MonoBehaviour
{
	/// <summary>
	/// Skins set by the scene, added to the table when the component wakes. An id of zero or less,
	/// or one another skin has, is replaced by the next free id.
	/// </summary>
	public GUI3DSkin[] Skins;
	/// <summary>
	/// Resources folder holding the textures of volatile skins, one subfolder per group.
	/// </summary>
	public string TexturesPath = "GUI3D/Textures";
	/// <summary>
	/// Shader of the materials made for volatile skins.
	/// </summary>
	public string VolatileShader = "Unlit/Transparent";

	private static GUI3DGlobalParameters instance;

	/// <summary>
	/// The table is shared by every scene, so a skin keeps its id however many components list
	/// it, and components made while a scene unloads lose nothing.
	/// </summary>
	private static Dictionary<int, GUI3DSkin> byId = new Dictionary<int, GUI3DSkin>();
	private static Dictionary<string, GUI3DSkin> byName = new Dictionary<string, GUI3DSkin>();
	private static int nextId = (int)GUI3DSkinType.Loading3 + 1;

	public static GUI3DGlobalParameters Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (GUI3DGlobalParameters)FindObjectOfType(typeof(GUI3DGlobalParameters));
				if (instance == null)
				{
					GameObject go = new GameObject("GUI3DGlobalParameters");
					instance = go.AddComponent<GUI3DGlobalParameters>();
				}
			}
			return instance;
		}
	}

	private void Awake()
	{
		if (instance == null || instance.Skins == null || instance.Skins.Length == 0)
		{
			instance = this;
		}
		if (Skins == null)
		{
			return;
		}
		foreach (GUI3DSkin skin in Skins)
		{
			if (skin != null)
			{
				Register(skin);
			}
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Adds a skin listed by a scene. A group and name already in the table keep their id and
	/// take the new picture.
	/// </summary>
	private static void Register(GUI3DSkin skin)
	{
		GUI3DSkin known;
		if (byName.TryGetValue(Key(skin.Group, skin.Name), out known))
		{
			skin.id = known.id;
		}
		else
		{
			GUI3DSkin other;
			if (skin.id <= 0 || (byId.TryGetValue(skin.id, out other) && other.Group + "/" + other.Name != Key(skin.Group, skin.Name)))
			{
				skin.id = nextId++;
			}
			if (skin.id >= nextId)
			{
				nextId = skin.id + 1;
			}
		}
		byId[skin.id] = skin;
		byName[Key(skin.Group, skin.Name)] = skin;
	}

	private static string Key(string group, string name)
	{
		return group + "/" + name;
	}

	/// <summary>
	/// Null for an empty group or name. A pair not listed by the scene is registered as a volatile
	/// skin with the next id, so the same pair always gives the same skin.
	/// </summary>
	public GUI3DSkin GetSkin(string group, string name)
	{
		if (string.IsNullOrEmpty(group) || string.IsNullOrEmpty(name))
		{
			return null;
		}
		GUI3DSkin skin;
		if (!byName.TryGetValue(Key(group, name), out skin))
		{
			skin = new GUI3DSkin();
			skin.id = nextId++;
			skin.Group = group;
			skin.Name = name;
			skin.IsVolatile = true;
			skin.TexturePath = TexturesPath + "/" + group + "/" + name;
			byId[skin.id] = skin;
			byName[Key(group, name)] = skin;
		}
		return skin;
	}

	/// <summary>
	/// Null for None and for ids no skin has.
	/// </summary>
	public GUI3DSkin GetSkin(GUI3DSkinType type)
	{
		if (type == GUI3DSkinType.None)
		{
			return null;
		}
		GUI3DSkin skin;
		if (byId.TryGetValue((int)type, out skin))
		{
			return skin;
		}
		return null;
	}

	public GUI3DSkinType GetSkinType(string group, string name)
	{
		GUI3DSkin skin = GetSkin(group, name);
		if (skin == null)
		{
			return GUI3DSkinType.None;
		}
		return (GUI3DSkinType)skin.id;
	}

	/// <summary>
	/// The material an object showing this skin uses: the atlas material, or for a volatile skin a
	/// material on its texture, loading the texture first if it is not loaded.
	/// </summary>
	internal Material GetMaterial(GUI3DSkin skin)
	{
		if (skin == null)
		{
			return null;
		}
		if (!skin.IsVolatile)
		{
			return skin.Material;
		}
		if (skin.LoadedTexture == null)
		{
			skin.LoadedTexture = Resources.Load(skin.TexturePath, typeof(Texture2D)) as Texture;
			if (skin.LoadedTexture == null)
			{
				Debug.LogWarning("GUI3D texture not found: " + skin.TexturePath);
				return skin.Material;
			}
			if (skin.Size == Vector2.zero)
			{
				skin.Size = new Vector2(skin.LoadedTexture.width, skin.LoadedTexture.height);
			}
		}
		if (skin.Material == null)
		{
			skin.Material = new Material(Shader.Find(VolatileShader));
			skin.Material.name = skin.Group + "_" + skin.Name;
		}
		skin.Material.mainTexture = skin.LoadedTexture;
		return skin.Material;
	}

	public void IncreaseVolatileTextureReferenceCount(GUI3DSkin skin)
	{
		if (skin != null && skin.IsVolatile)
		{
			skin.RefCount++;
		}
	}

	/// <summary>
	/// The texture is unloaded when the count comes back to zero.
	/// </summary>
	public void DecreaseVolatileTextureReferenceCount(GUI3DSkin skin)
	{
		if (skin != null && skin.IsVolatile && skin.RefCount > 0)
		{
			skin.RefCount--;
			if (skin.RefCount == 0)
			{
				ClearVolatileTexture(skin);
			}
		}
	}

	/// <summary>
	/// Unloads a volatile skin's texture whatever its count; the next object showing the skin
	/// loads it again.
	/// </summary>
	public void ClearVolatileTexture(GUI3DSkin skin)
	{
		if (skin == null || !skin.IsVolatile)
		{
			return;
		}
		if (skin.LoadedTexture != null)
		{
			Resources.UnloadAsset(skin.LoadedTexture);
		}
		skin.LoadedTexture = null;
		skin.RefCount = 0;
		if (skin.Material != null)
		{
			skin.Material.mainTexture = null;
		}
	}

	public void LogVolatileTexturesRefCount()
	{
		foreach (GUI3DSkin skin in byId.Values)
		{
			if (skin.IsVolatile && skin.LoadedTexture != null)
			{
				Debug.Log("Volatile texture " + skin.Group + "/" + skin.Name + ": " + skin.RefCount + " references");
			}
		}
	}
}
