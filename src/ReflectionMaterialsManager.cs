using UnityEngine;
using System.Collections.Generic;

public class ReflectionMaterialsManager : MonoBehaviour 
{
	private static ReflectionMaterialsManager instance;
	
	public Shader[] originalShaders;
	public Shader[] reflectionShaders;

	private Dictionary<Material, Material> reflectionMaterials = new Dictionary<Material, Material>();

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			Initialize();
		}
	}
	
	private void Initialize()
	{
	}
	
	private void OnDestroy()
	{
		instance = null;
	}
	
	public static ReflectionMaterialsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType( typeof(ReflectionMaterialsManager) ) as ReflectionMaterialsManager;
				if (instance != null)
				{
					instance.Initialize();
				}
			}
			return instance;
		}
	}
	
	public Material GetReflectionMaterial(Material material)
	{
		Material reflectionMaterial;

		// If we have already created the reflection
		if (reflectionMaterials.TryGetValue(material, out reflectionMaterial))
		{
			// Return it          
			return reflectionMaterial;
		}

		// Get material index to find matching reflection shader
		int index = System.Array.IndexOf(originalShaders, material.shader);
		
		// Return null if there's no matching reflection shader
		if (index < 0)
		{
			return null;
		}
		
		// Create new material
		reflectionMaterial = new Material(material);
		
		// Set the reflection shader
		reflectionMaterial.shader = reflectionShaders[index];
		
		// Add this reflection material to the material list
		reflectionMaterials[material] = reflectionMaterial;
		
		return reflectionMaterial;
	}
}
