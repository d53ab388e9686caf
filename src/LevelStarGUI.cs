/*
 * Shows a level number and an XP fill from LevelUpManager, writing the fill into a material's
 * "_Height" property. Start sets an empty fill, and Update then refreshes both every frame.
 */
using UnityEngine;

/// <summary>
///
/// Use this component to show the LevelUp Star and current level number (Animated AbstractSkinItem)
///
/// </summary>

public class LevelStarGUI: MonoBehaviour
{
	public GUI3DText levelText;
	public Material fillMaterial;
	public Camera levelStarCamera;
	
	protected void Start()
	{
		levelText.Number = MonoBehaviorSingleton<LevelUpManager>.Instance.CurrentLevel; 
	
		if (fillMaterial && fillMaterial.HasProperty("_Height"))
		{
			fillMaterial.SetFloat("_Height", 0f);
		}
	}
	
	public void Update()
	{
		// The fill stays full (1) while the last level differs from the current one. Once they
		// match, it is XP over XP_Count, so 30 of 120 gives 0.25.
		float progress = 1f;

		levelText.Number = MonoBehaviorSingleton<LevelUpManager>.Instance.LastLevel; 

		if(MonoBehaviorSingleton<LevelUpManager>.Instance.LastLevel == MonoBehaviorSingleton<LevelUpManager>.Instance.CurrentLevel)
		{
			progress = (float) MonoBehaviorSingleton<LevelUpManager>.Instance.CurrentXP / (float)MonoBehaviorSingleton<LevelUpManager>.Instance.XP_Count;
		}
		
		if (fillMaterial && fillMaterial.HasProperty("_Height"))
		{
			fillMaterial.SetFloat("_Height", progress);
		}
	}
	
}
