/*
 * Swaps materials to and from their fog versions. Each base material gets one fog copy, made on
 * first request and shared by everything that uses that material, with the fog distances and
 * colour set on it. fogNear and fogFar are the configured distances; SetFogFar changes the active
 * ones (weather), ResetFogSettings puts the configured ones back.
 */
using System.Collections.Generic;
using UnityEngine;

public class FogShaderManager : MonoBehaviorSingleton<FogShaderManager>
{
	public float fogNear = 10f;
	public float fogFar = 110f;
	public Color fogColor = new Color(0.85f, 0.9f, 1f, 1f);
	public string fogShaderName = "Custom/Fog";

	private float activeFogNear;
	private float activeFogFar;
	private Dictionary<Material, Material> fogByOriginal = new Dictionary<Material, Material>();
	private Dictionary<Material, Material> originalByFog = new Dictionary<Material, Material>();

	public float ActiveFogNear { get { return activeFogNear; } }
	public float ActiveFogFar { get { return activeFogFar; } }

	protected override void Initialize()
	{
		activeFogNear = fogNear;
		activeFogFar = fogFar;
	}

	/// <summary>
	/// The fog version of a material; a fog material or null comes back as it is.
	/// </summary>
	public Material GetFogMaterial(Material material)
	{
		if (material == null || originalByFog.ContainsKey(material))
		{
			return material;
		}
		Material fog;
		if (!fogByOriginal.TryGetValue(material, out fog))
		{
			fog = new Material(material);
			fog.name = material.name + " (Fog)";
			Shader shader = Shader.Find(fogShaderName);
			if (shader != null)
			{
				fog.shader = shader;
			}
			ApplyFog(fog);
			fogByOriginal.Add(material, fog);
			originalByFog.Add(fog, material);
		}
		return fog;
	}

	/// <summary>
	/// The base material of a fog material; any other material comes back as it is.
	/// </summary>
	public Material GetOriginalMaterial(Material material)
	{
		Material original;
		if (material != null && originalByFog.TryGetValue(material, out original))
		{
			return original;
		}
		return material;
	}

	/// <summary>
	/// Sets the active fog distances on every fog material.
	/// </summary>
	public void SetFogFar(float far, float near)
	{
		activeFogFar = far;
		activeFogNear = near;
		foreach (Material fog in originalByFog.Keys)
		{
			ApplyFog(fog);
		}
	}

	public void ResetFogSettings()
	{
		SetFogFar(fogFar, fogNear);
	}

	private void ApplyFog(Material fog)
	{
		fog.SetFloat("_FogNear", activeFogNear);
		fog.SetFloat("_FogFar", activeFogFar);
		fog.SetColor("_FogColor", fogColor);
	}
}
