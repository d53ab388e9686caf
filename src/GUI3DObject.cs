/*
 * Base of everything drawn by a GUI3D panel: a quad of ObjectSize reference pixels, centred on
 * the object, showing its Skin. The quad lives in a MeshFilter and MeshRenderer added when there
 * is something to draw. SetVisible shows or hides the object with its children by activating its
 * GameObject. With AutoAdjustScale set, Awake scales the object once by the ratio of the screen
 * to the panel's reference size.
 */
using UnityEngine;

public class GUI3DObject : MonoBehaviour, IGUI3DObject
{
	public GUI3DSkinType Skin = GUI3DSkinType.None;
	/// <summary>
	/// Width and height in reference pixels; zero takes the skin's size when a skin is set.
	/// </summary>
	public Vector2 ObjectSize;
	public GUI3DAdjustScale AutoAdjustScale = GUI3DAdjustScale.None;
	/// <summary>
	/// Mirrors the picture left to right; RefreshUV applies a change.
	/// </summary>
	public bool InvertHorizontalUV;
	/// <summary>
	/// Gives the object its own copy of its material, so color and texture changes stay on it.
	/// </summary>
	public bool DuplicateMaterial;
	/// <summary>
	/// Free label, for example the shop tag of the item an object shows.
	/// </summary>
	public string Tag = string.Empty;

	[SerializeField]
	private Color objectColor = Color.white;

	protected GUI3D panel;
	private bool panelSearched;
	private bool scaleAdjusted;
	private Material ownMaterial;
	private Material ownSource;
	private Mesh ownMesh;
	protected bool meshBuilt;

	protected virtual void Awake()
	{
		FindPanel();
		AdjustScale();
		if (!meshBuilt)
		{
			RefreshMesh();
		}
	}

	public virtual void OnEnable()
	{
		if (!meshBuilt)
		{
			RefreshMesh();
		}
	}

	/// <summary>
	/// The nearest GUI3D panel among the object and its parents, active or not.
	/// </summary>
	public GUI3D GetPanel()
	{
		if (panel == null || !panelSearched)
		{
			FindPanel();
		}
		return panel;
	}

	private void FindPanel()
	{
		panelSearched = true;
		panel = GUI3D.FindPanel(transform);
	}

	/// <summary>
	/// The panel registers objects added at run time with this, so GetPanel answers at once.
	/// </summary>
	internal void SetPanel(GUI3D gui)
	{
		panel = gui;
		panelSearched = gui != null;
	}

	public int ReferenceScreenWidth
	{
		get
		{
			GUI3D gui = GetPanel();
			return gui != null ? gui.ReferenceScreenWidth : GUI3D.DefaultReferenceWidth;
		}
	}

	public int ReferenceScreenHeight
	{
		get
		{
			GUI3D gui = GetPanel();
			return gui != null ? gui.ReferenceScreenHeight : GUI3D.DefaultReferenceHeight;
		}
	}

	private void AdjustScale()
	{
		if (scaleAdjusted || AutoAdjustScale == GUI3DAdjustScale.None)
		{
			return;
		}
		scaleAdjusted = true;
		Vector3 factor = GUI3D.AdjustFactor(AutoAdjustScale, ReferenceScreenWidth, ReferenceScreenHeight);
		transform.localScale = Vector3.Scale(transform.localScale, factor);
	}

	/// <summary>
	/// Shows or hides the object and everything under it.
	/// </summary>
	public void SetVisible(bool visible)
	{
		if (gameObject.activeSelf != visible)
		{
			gameObject.SetActive(visible);
		}
	}

	public bool IsVisible()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// Tint of the object, kept in its vertex colours and, with DuplicateMaterial, in its own
	/// material's colour.
	/// </summary>
	public Color color
	{
		get
		{
			return objectColor;
		}
		set
		{
			objectColor = value;
			if (ownMesh != null)
			{
				Mesh mesh = ownMesh;
				Color[] colors = new Color[mesh.vertexCount];
				for (int i = 0; i < colors.Length; i++)
				{
					colors[i] = value;
				}
				mesh.colors = colors;
			}
			if (DuplicateMaterial && renderer != null && renderer.sharedMaterial != null)
			{
				Material mat = OwnMaterial(renderer.sharedMaterial);
				mat.color = value;
				renderer.sharedMaterial = mat;
			}
		}
	}

	/// <summary>
	/// The material the object draws with, made if it has none yet; with DuplicateMaterial it is
	/// the object's own copy.
	/// </summary>
	public Material ImageMaterial
	{
		get
		{
			MeshRenderer meshRenderer = EnsureRenderer();
			if (meshRenderer.sharedMaterial == null)
			{
				meshRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			}
			if (DuplicateMaterial)
			{
				meshRenderer.sharedMaterial = OwnMaterial(meshRenderer.sharedMaterial);
			}
			return meshRenderer.sharedMaterial;
		}
	}

	private Material OwnMaterial(Material source)
	{
		if (source == ownMaterial && ownMaterial != null)
		{
			return ownMaterial;
		}
		if (ownMaterial == null || ownSource != source)
		{
			ownMaterial = new Material(source);
			ownMaterial.name = source.name + " (" + name + ")";
			ownSource = source;
		}
		else
		{
			ownMaterial.CopyPropertiesFromMaterial(source);
		}
		return ownMaterial;
	}

	public void RefreshMaterial(GUI3DSkinType skin)
	{
		RefreshMaterial(skin, false);
	}

	/// <summary>
	/// Shows the skin of that group and name.
	/// </summary>
	public void RefreshMaterial(string skinGroup, string skinName)
	{
		RefreshMaterial(GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinName), false);
	}

	/// <summary>
	/// Shows another skin. A size already set is kept, so clearing ObjectSize first takes the new
	/// skin's size. With force the quad is rebuilt even when the skin is the same.
	/// </summary>
	public void RefreshMaterial(GUI3DSkinType skin, bool force)
	{
		if (!force && meshBuilt && skin == Skin && renderer != null)
		{
			return;
		}
		Skin = skin;
		RefreshMesh();
	}

	/// <summary>
	/// Rebuilds the texture coordinates, after InvertHorizontalUV changed.
	/// </summary>
	public void RefreshUV()
	{
		RefreshMesh();
	}

	/// <summary>
	/// Size in reference pixels as a vector with z = 0.
	/// </summary>
	public Vector3 GetObjectSize()
	{
		return new Vector3(ObjectSize.x, ObjectSize.y, 0f);
	}

	protected GUI3DSkin GetSkin()
	{
		if (Skin == GUI3DSkinType.None)
		{
			return null;
		}
		return GUI3DGlobalParameters.Instance.GetSkin(Skin);
	}

	private Rect GetSkinRect()
	{
		GUI3DSkin skin = GetSkin();
		return skin != null ? skin.UV : new Rect(0f, 0f, 1f, 1f);
	}

	protected MeshRenderer EnsureRenderer()
	{
		if (GetComponent<MeshFilter>() == null)
		{
			gameObject.AddComponent<MeshFilter>();
		}
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		return meshRenderer;
	}

	/// <summary>
	/// Puts the skin's material on the renderer, or the object's own copy of it.
	/// </summary>
	protected void ApplyMaterial(Material material)
	{
		if (material == null)
		{
			return;
		}
		MeshRenderer meshRenderer = EnsureRenderer();
		if (DuplicateMaterial)
		{
			material = OwnMaterial(material);
			material.color = objectColor;
		}
		meshRenderer.sharedMaterial = material;
	}

	/// <summary>
	/// Builds the quad for the current skin and size. Objects with neither draw nothing, but keep
	/// a renderer they already have.
	/// </summary>
	protected virtual void RefreshMesh()
	{
		GUI3DSkin skin = GetSkin();
		Material material = null;
		if (skin != null)
		{
			material = GUI3DGlobalParameters.Instance.GetMaterial(skin);
			if (ObjectSize.x <= 0f || ObjectSize.y <= 0f)
			{
				ObjectSize = skin.Size;
			}
		}

		if (skin == null && GetComponent<MeshFilter>() == null)
		{
			meshBuilt = true;
			return;
		}

		ApplyMaterial(material);
		EnsureRenderer();
		SetQuad(ObjectSize, GetSkinRect());
		meshBuilt = true;
	}

	/// <summary>
	/// Replaces the mesh with one quad of the given size, centred on the object.
	/// </summary>
	protected void SetQuad(Vector2 size, Rect uvRect)
	{
		float w = size.x * 0.5f;
		float h = size.y * 0.5f;
		Vector3[] vertices = new Vector3[]
		{
			new Vector3(-w, -h, 0f),
			new Vector3(w, -h, 0f),
			new Vector3(-w, h, 0f),
			new Vector3(w, h, 0f),
		};
		SetMesh(vertices, QuadUV(uvRect), new int[] { 0, 2, 1, 2, 3, 1 });
	}

	/// <summary>
	/// Puts the vertices, texture coordinates and triangles into the object's mesh, tinted with
	/// its colour.
	/// </summary>
	protected void SetMesh(Vector3[] vertices, Vector2[] uv, int[] triangles)
	{
		EnsureRenderer();
		MeshFilter filter = GetComponent<MeshFilter>();
		// A copy of a prefab starts out sharing the prefab's mesh, so each object makes its own.
		if (ownMesh == null)
		{
			ownMesh = new Mesh();
			ownMesh.name = name;
		}
		Mesh mesh = ownMesh;
		filter.sharedMesh = mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uv;
		Color[] colors = new Color[vertices.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = objectColor;
		}
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}

	private Vector2[] QuadUV(Rect r)
	{
		float u0 = r.x;
		float u1 = r.x + r.width;
		if (InvertHorizontalUV)
		{
			float t = u0;
			u0 = u1;
			u1 = t;
		}
		float v0 = r.y;
		float v1 = r.y + r.height;
		return new Vector2[]
		{
			new Vector2(u0, v0),
			new Vector2(u1, v0),
			new Vector2(u0, v1),
			new Vector2(u1, v1),
		};
	}
}
