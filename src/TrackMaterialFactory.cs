/*
 * Hands out one shared TrackMaterial per surface type, loading the material from
 * Resources/Track/Materials/<type> or building a plain one when none ships.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Caches one TrackMaterial per surface type, made on first request; when no material loads, a
/// Diffuse one tinted per type is built instead. Later requests for a type get the same shared
/// object, so a change to it, such as its WaterSpeed, reaches every user of that type.
/// </summary>
public class TrackMaterialFactory
{
	private static TrackMaterialFactory instance = new TrackMaterialFactory();
	public static TrackMaterialFactory Instance { get { return instance; } }

	public const string MATERIALS_PATH = "Track/Materials/";

	private Dictionary<TrackMaterialType, TrackMaterial> materials = new Dictionary<TrackMaterialType, TrackMaterial>();

	public TrackMaterial GetMaterial(TrackMaterialType type)
	{
		TrackMaterial trackMaterial;
		if (!materials.TryGetValue(type, out trackMaterial))
		{
			// The path is the enum name, e.g. Track/Materials/Ice; the as-cast gives null when the
			// asset is missing or is not a Material.
			Material material = Resources.Load(MATERIALS_PATH + type.ToString()) as Material;
			if (material == null)
			{
				material = new Material(Shader.Find("Diffuse"));
				material.name = "Track" + type.ToString();
				material.color = GetDefaultColor(type);
			}
			trackMaterial = new TrackMaterial(type, material);
			// The fallback is cached too, so a missing asset is looked up only once.
			materials[type] = trackMaterial;
		}
		return trackMaterial;
	}

	private static Color GetDefaultColor(TrackMaterialType type)
	{
		switch (type)
		{
		case TrackMaterialType.Ice:
			return new Color(0.75f, 0.9f, 1f, 1f);
		case TrackMaterialType.Rock:
			return new Color(0.45f, 0.42f, 0.4f, 1f);
		case TrackMaterialType.Water:
			return new Color(0.2f, 0.4f, 0.7f, 1f);
		case TrackMaterialType.Lava:
			return new Color(0.9f, 0.3f, 0.05f, 1f);
		// Snow has no case of its own and gets white.
		default:
			return Color.white;
		}
	}
}
