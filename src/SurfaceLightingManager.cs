/*
 * Switches a configured list of materials to the shaders that match the current quality level, and
 * restores their low-quality shaders when the manager is destroyed. Start applies the switch
 * unless the introduction is running; LoadSelectedQualityShaders can be called later to apply it
 * then. With high-quality shading, the follow camera is also set to forward rendering. The shader
 * is changed on the referenced Material objects, so every renderer using them is affected.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurfaceLightingManager : MonoBehaviorSingleton<SurfaceLightingManager> 
{
	/// <summary>
	/// One material with a shader per quality level and the BRDF and bump textures to set after the
	/// shader is switched.
	/// </summary>
	[System.Serializable]
	public class ShaderReplacement
	{
		public Material material;
		public Shader ultraShader;
		public Shader highShader;
		public Shader standardShader;
		public Shader lowShader;
		public Texture brdfTexture;
		public Texture bumpTexture;
	}
	
	public List<ShaderReplacement> parameters;
	
	// Use this for initialization
	public void Start()
	{
		if (!MonoBehaviorSingleton<IntroductionManager>.Instance.IsIntroductionActive())
		{
			LoadSelectedQualityShaders();
		}
	} 
	
	public void LoadSelectedQualityShaders()
	{
		if(QualityManager.HasHighQualityShading() && MonoBehaviorSingleton<CameraFollowPlayer>.IsAvailable())
			CameraFollowPlayer.Instance.camera.renderingPath = RenderingPath.Forward;
		SwitchMaterialShaders();
	}
		
	// switch shaders from low quality (mobile) to high quality
	protected void SwitchMaterialShaders()
	{
		Quality quality = QualityManager.GetQuality();
		
		for(int i=0;i<parameters.Count;i++)
		{
			ShaderReplacement current = parameters[i];
			
			// Any quality level without its own case falls back to lowShader.
			switch(quality)
			{
				case Quality.ULTRA:
				{
					current.material.shader = current.ultraShader;
					break;
				}
				case Quality.HIGH:
				{
					current.material.shader = current.highShader;
					break;
				}
				case Quality.STANDARD:
				{
					current.material.shader = current.standardShader;
					break;
				}
				case Quality.LOW:
				{
					current.material.shader = current.lowShader;
					break;
				}
				default:
				{
					current.material.shader = current.lowShader;
					break;
				}
			}
			
			// Checked after the shader swap, so only a shader that declares the property gets the
			// texture.
			if(current.material.HasProperty("_BRDFTex"))
			{
				current.material.SetTexture("_BRDFTex", current.brdfTexture);
			}
			
			if(current.material.HasProperty("_BumpMap"))
			{
				current.material.SetTexture("_BumpMap", current.bumpTexture);
			}
		}
	}
	
	// switch shaders back to low quality when gameplay ends
	protected void ResetMaterialShaders()
	{
		for(int i=0;i<parameters.Count;i++)
		{
			ShaderReplacement current = parameters[i];
			
			// Entries without a low shader keep whatever shader they have.
			if(current.lowShader != null)
				current.material.shader = current.lowShader;
		}
	}

	protected override void Destroy()
	{
		ResetMaterialShaders();
	}
}
