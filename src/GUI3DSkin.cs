/*
 * One picture that GUI3D objects can show: a rectangle of an atlas material, or a whole texture
 * loaded from Resources on demand (a volatile skin, whose texture GUI3DGlobalParameters loads and
 * unloads by reference count). Skins are found by Group and Name, and by id through GUI3DSkinType.
 */
using System;
using UnityEngine;

[Serializable]
public class GUI3DSkin
{
	public int id;
	public string Group = string.Empty;
	public string Name = string.Empty;
	/// <summary>
	/// Atlas material of a shared skin; volatile skins get a material made for their texture.
	/// </summary>
	public Material Material;
	/// <summary>
	/// Part of the material's texture the picture covers, in texture units (0..1).
	/// </summary>
	public Rect UV = new Rect(0f, 0f, 1f, 1f);
	/// <summary>
	/// Size of the picture in reference pixels; objects without a size of their own take it.
	/// </summary>
	public Vector2 Size;
	/// <summary>
	/// True for a skin whose texture is loaded from TexturePath when shown and can be cleared.
	/// </summary>
	public bool IsVolatile;
	/// <summary>
	/// Resources path of a volatile skin's texture.
	/// </summary>
	public string TexturePath = string.Empty;

	[NonSerialized]
	internal int RefCount;
	[NonSerialized]
	internal Texture LoadedTexture;
}
