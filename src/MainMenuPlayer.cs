/*
 * Builds and animates the rider on the main menu. Rebuild gets a new body from CharBuilder, moves
 * it under this object at reduced scale on the CharOverlay layer, and mounts the board particles.
 * It then sets shaders and materials by quality, registers every material with LoopTerrain and
 * makes the body MainMenuGrimmy's target. It reruns on equip, unequip and quality changes. Update
 * swings the body side to side with randomly varied speed, width and offset, and drives the body
 * and head animators.
 */
using UnityEngine;

public class MainMenuPlayer : MonoBehaviorSingleton<MainMenuPlayer>
{
	[HideInInspector]
	public GameObject body;
	
	public LoopTerrain terrain;
	public ParticleSystem snowfall;
	public Light dirLight;
	
	public Shader mainMenuShader;
	public Shader highQualityMainMenuShader;
	
	public Shader[] ignoredShaders;
	
	public GameObject backParticles;
	public GameObject frontParticles;
	
	Animator headAnim;
	Animator playerAnim;
	
	/// <summary>
	/// Holds one renderer with the shared material to use below STANDARD quality and the one to use
	/// at STANDARD or higher.
	/// </summary>
	[System.Serializable]
	public class HQMaterialReplacement
	{
		public Renderer renderer;
		public Material low;
		public Material high;
	}
	public HQMaterialReplacement[] replacements;

	/// <summary>
	/// maxDisplacement scales the random swing width; maxOffset bounds the random sideways drift.
	/// </summary>
	public float maxDisplacement = 3f;
	public float maxOffset = 1.5f;
	
	float amplitudeVelocity = 0f;
	float amplitude = 1f;
	float amplitudeTarget = 1f;
	
	float timeMultiplierVelocity = 0f;
	float timeMultiplier = 1f;
	float timeMultiplierTarget = 6f;
	float offset = 0f;
	float offsetTarget = 0f;
	float offsetVelocity = 0f;
	
	float timeCounter = 0f;
	
	int cycles = 0;
	
	/// <summary>
	/// Set by OnQualityChanged so the next Rebuild replaces the body with reloaded shaders; every
	/// Rebuild that completes clears it.
	/// </summary>
	bool reloadShader = false;

	protected override void Initialize()
	{
		Rebuild();
		MonoBehaviorSingletonCreate<Shop>.Instance.AddEquipEventListener(OnEquip);
		MonoBehaviorSingletonCreate<Shop>.Instance.AddUnequipEventListener(OnUnequip);
	}

	protected void Rebuild()
	{
		if (snowfall)
			snowfall.gameObject.SetActive(QualityManager.IsAtLeastQuality(Quality.HIGH));
		
		if (dirLight)
			dirLight.gameObject.SetActive(QualityManager.IsAtLeastQuality(Quality.STANDARD));
		
		bool isAtLeastStandard = QualityManager.IsAtLeastQuality(Quality.STANDARD);
		
		for(int i=0;i<replacements.Length;i++)
		{
			replacements[i].renderer.sharedMaterial = isAtLeastStandard ? replacements[i].high : replacements[i].low;
		}
		
		if (body)
		{
			// When SHOW_ONLY_FRED is set, the existing body is kept unless a shader reload is
			// pending; the quality settings above are applied anyway.
			if (!reloadShader && CharBuilder.SHOW_ONLY_FRED)
			{
				return;
			}
			
			// The particles sit under the old board, so they are moved here first to keep
			// Destroy(body) from taking them with it.
			backParticles.transform.parent = transform;
			frontParticles.transform.parent = transform;
			backParticles.transform.localPosition = Vector3.zero;
			frontParticles.transform.localPosition = Vector3.zero;

			RemoveMaterialsToTint(body.transform);
			Destroy(body);
		}
		
		PlayerDummy newBody =  MonoBehaviorSingleton<CharBuilder>.Instance.BuildMainMenuPlayer(true, reloadShader);
		Vector3 originalScale = newBody.body.transform.localScale;
		
		newBody.body.transform.parent = transform;
		newBody.body.transform.localPosition = Vector3.zero;
		newBody.body.transform.localRotation = Quaternion.identity;
		// Shrinks the built body to 0.444 of its own scale.
		newBody.body.transform.localScale = Vector3.Scale(originalScale, Vector3.one * 0.444f);
		SetLayerRecursively(newBody.body.gameObject, LayerMask.NameToLayer("CharOverlay"));
		
		playerAnim = newBody.body.GetComponent<Animator>();
		headAnim = newBody.head.GetComponent<Animator>();
		
		if (backParticles)
		{
			backParticles.transform.parent = newBody.snowboard.transform;
			backParticles.transform.localRotation = Quaternion.Euler(Vector3.right * 330 + Vector3.up*180);
			// Both particle objects start active only at exactly STANDARD quality.
			backParticles.SetActive(QualityManager.GetQuality() == Quality.STANDARD);
		}
		
		if (frontParticles)
		{
			frontParticles.transform.parent = newBody.snowboard.transform;
			frontParticles.transform.localPosition = Vector3.forward * 2.2f;
			frontParticles.transform.localRotation = Quaternion.Euler(Vector3.right * 330 + Vector3.up*180);
			frontParticles.SetActive(QualityManager.GetQuality() == Quality.STANDARD);
		}
		
		body = newBody.body;
		
		reloadShader = false;
		
		AddMaterialsToTint(body.transform);
		
		MonoBehaviorSingleton<MainMenuGrimmy>.Instance.target = body;
		
		// The body was moved out above, so this destroys only the empty dummy that held it.
		Destroy(newBody.gameObject);
	}
	
	public void HideParticles()
	{
		if (backParticles.activeSelf)
			backParticles.SetActive(false);
		
		if (frontParticles.activeSelf)
			frontParticles.SetActive(false);
	}
	
	public void ShowParticles()
	{
		if (!backParticles.activeSelf)
			backParticles.SetActive(true);
		
		if (!frontParticles.activeSelf)
			frontParticles.SetActive(true);
	}
	
	/// <summary>
	/// Walks the hierarchy depth first. Each renderer with a shared material gets its own material
	/// instance, added once to each of LoopTerrain's two lists. Renderers that are not particle
	/// systems and whose shader is not in ignoredShaders also get the menu shader for the current
	/// quality.
	/// </summary>
	protected void AddMaterialsToTint(Transform t)
	{
		if (!t)
			return;
		
		bool isAtLeastStandard = QualityManager.IsAtLeastQuality(Quality.STANDARD);
		
		Material material = null;
		
		if (t.gameObject.renderer && t.gameObject.renderer.sharedMaterial && t.gameObject.GetComponent<ParticleSystem>() == null)
		{
			// Reading renderer.material makes a per-renderer copy, so later tint changes affect
			// only this rider.
			material = t.gameObject.renderer.material;
			
			if (System.Array.IndexOf(ignoredShaders, material.shader) == -1)
			{
				material.shader = isAtLeastStandard ? highQualityMainMenuShader : mainMenuShader;
			}
		}
		
		if (t.gameObject.renderer && t.gameObject.renderer.sharedMaterial)
		{
			if (material == null)
			{
				material = t.gameObject.renderer.material;
			}
			// Contains keeps repeated rebuilds from listing the same instance twice.
			if (!terrain.sceneMaterialsToTint.Contains(material))
			{
				terrain.sceneMaterialsToTint.Add(material);
			}
			if (!terrain.creditsFGMaterials.Contains(material))
			{
				terrain.creditsFGMaterials.Add(material);
			}
		}
		
		for (int i = 0; i < t.childCount; i++)
		{
			AddMaterialsToTint(t.GetChild(i));
		}
	}
	
	private void RemoveMaterialsToTint(Transform t)
	{
		if (!t)
			return;
		
		Renderer r = t.gameObject.renderer;
		if (r && r.sharedMaterial)
		{
			Material material = r.sharedMaterial;
			bool listed = terrain.sceneMaterialsToTint.Remove(material);
			listed |= terrain.creditsFGMaterials.Remove(material);
			if (listed)
			{
				Destroy(material);
			}
		}
		
		for (int i = 0; i < t.childCount; i++)
		{
			RemoveMaterialsToTint(t.GetChild(i));
		}
	}
	
	public void ForceLook()
	{
		playerAnim.SetBool("reaperClose", true);
	}
	
    public void OnUnequip(ItemInfo item, bool equipNext)
    {
        if(!equipNext)Rebuild();
    }

	public void OnEquip (ItemInfo item)
	{
		Rebuild();
	}
	
	public void OnQualityChanged()
	{
		reloadShader = true;
		Rebuild();
	}
	
	public void SetLayerRecursively(GameObject go, int layer)
	{
		if (!go)
			return;

		go.layer = layer;
		
	   foreach(Transform child in go.transform)
	   {
			SetLayerRecursively(child.gameObject, layer);
	   }
	}
	
	// Update is called once per frame
	public void Update()
	{
		if (playerAnim == null || headAnim == null)
		{
			Debug.LogError("No animator in main menu player");
			return;
		}
		
		timeCounter += Time.deltaTime * timeMultiplier;
		
		// timeCounter is a phase in radians, so one cycle lasts 2π/timeMultiplier seconds. At a
		// multiplier of 6.28 that is about one second.
		if (timeCounter > Mathf.PI * 2)
		{
			cycles++;
			timeCounter = 0f;
			timeMultiplierTarget = Random.value * 6 + 1;
			// Faster cycles swing narrower. With maxDisplacement 3 and a roll of 0.5 the base is
			// 2.5. At a multiplier of 6.5 the factor is about 0.07, giving about 0.18; at a
			// multiplier of 1 it is about 0.86, giving about 2.14.
			amplitudeTarget = (Random.value * maxDisplacement + 1f) * (1 - (timeMultiplierTarget / 7));
			// Every fifth cycle the drift target moves, within half of maxOffset either side.
			if (cycles % 5 == 0)
			{
				offsetTarget = (Random.value - 0.5f) * maxOffset;
			}
			// The flag ForceLook sets is cleared at the start of each cycle. Every third cycle at
			// a multiplier above 4, it is set again with a 75% chance.
			playerAnim.SetBool("reaperClose", false);
			if ((cycles % 3) == 0 && timeMultiplierTarget > 4)
			{
				playerAnim.SetBool("reaperClose", Random.value > 0.25f);
			}
		}
		
		timeMultiplier = MathUtils.SmoothDamp(timeMultiplier, timeMultiplierTarget, ref timeMultiplierVelocity, 0.35f);
		offset = MathUtils.SmoothDamp(offset, offsetTarget, ref offsetVelocity, 3.00f);
		amplitude = MathUtils.SmoothDamp(amplitude, amplitudeTarget, ref amplitudeVelocity, 0.32f);
		
		float leftRight = Mathf.Sin(timeCounter);
		// Runs ahead of the position sine by π/8 times the multiplier in radians, so turn and lean
		// lead the sideways motion more at higher speed.
		float leftRight2 = Mathf.Sin(timeCounter + 0.5f*Mathf.PI/4 * timeMultiplier);
		float lean = Mathf.Cos(timeCounter + 0.5f*Mathf.PI/4 * timeMultiplier);
		
		body.transform.localPosition = Vector3.right * (leftRight * 0.2f * amplitude + offset);
		body.transform.localRotation = Quaternion.Euler(Vector3.up * leftRight2 *12 * amplitude);
		// The head looks only on even cycles, with a 10% chance per frame, and more often when the
		// swing is wide.
		if (cycles % 2 == 0 && Random.value > 0.9f && amplitude > Random.value*4)
		{
			headAnim.SetFloat("lookDirection", leftRight);
		}
		playerAnim.SetFloat("trackRotation", lean * amplitude * 15f);
	}
}
