/*
 * Drives scene colour by writing tint colours into shared materials for the environment, terrain,
 * traps, character and skybox. TintSceneTowards records from and towards colours for each group,
 * and Update interpolates them over real time, multiplies them by a smoothed brightness and writes
 * the results through SetColors, which skips any group whose colour has not changed. A flash
 * overlays a gradient on top of the current transition for a set length and then hands back to the
 * transition. Reset and ResetToDefaultColors return everything to the default colours, which Start
 * swaps for the cave set in the icy caves location.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lighting manager.
/// Handles Changes and flitering in the lighting system for the game.
/// Controls lighting for environment, character and skybox seperately.
/// Supports transition from one control setting to another and flash controls.
/// Implements Singleton Pattern.
/// </summary>
public class LightingManager : MonoBehaviorSingleton<LightingManager>
{
	// color to multiply the character by
	public Color DefaultCharacterTint = Color.white;
    // Default color to multiply everything by by
    public Color DefaultColor = Color.white;
    // Color to multiply skybox by
    public Color DefaultSkyboxColor = Color.gray;
    // Color to multiply terrain by
    public Color DefaultTerrainColor = Color.white;


    /// <summary>
    /// Defaults used instead of the ones above when Start finds the icy caves location.
    /// </summary>
    public Color DefaultCavesColor = Color.white;
    public Color DefaultCavesSkyboxColor = Color.gray;
    public Color DefaultCavesTerrainColor = Color.white;
	
    // Skybox material
    public Material skyboxMaterial;
    // all the materials for the enviroment tiles, buildings, collectables
    public Material[] tintedMaterials;
    // all the materials for all the tiles
    public Material[] terrainMaterials;
    // all the materials for traps
    public Material[] trapsMaterials;
    // all the materials for the character and where character goes to
    private List<Material> characterMaterials = new List<Material>();

    // how much the characters shading of the scene is 'attenuated' or toned down.
    public float characterAttenuation = 0.5f;
    // how much the traps shading of the scene is 'attenuated' or toned down.
    public float trapsAttenuation = 0.5f;

    /// <summary>
    /// For each group, the from and towards tints and their difference define a linear blend: from
    /// plus difference times progress.
    /// </summary>
    private Color characterTowardsTint = Color.white;
    private Color characterFromTint = Color.white;
	private Color characterDiff = Color.black;
	
    private Color skyboxTowardsTint = Color.gray;
    private Color skyboxFromTint = Color.gray;
    private Color skyboxDiff = Color.black;

	private Color colorTowardsTint = Color.white;
	private Color colorFromTint = Color.white;
	private Color colorDiff = Color.black;
	
	private Color terrainTowardsTint = Color.white;
	private Color terrainFromTint = Color.white;
	private Color terrainDiff = Color.black;

	private float transitionLength = 5.0f;
	private float timeCounter = 0.0f;
	private bool flashMode = false;
	private bool flashOnlyCharacter = false;
	private Gradient flashGradient = new Gradient();
	private float flashLength = 1.0f;
	private float flashCounter = 0.0f;
	private bool tintTraps = true;
	
	/// <summary>
	/// Starting at -1 means no real colour matches the first time, so the first SetColors call
	/// writes every group.
	/// </summary>
	private Color lastTintedColor = new Color(-1,-1,-1,-1);
	private Color lastTerrainColor = new Color(-1,-1,-1,-1);
	private Color lastTrapColor = new Color(-1,-1,-1,-1);
	private Color lastCharColor = new Color(-1,-1,-1,-1);
	private Color lastSkyboxColor = new Color(-1,-1,-1,-1);
	
	/// <summary>
	/// Brightness eases towards brightnessTarget over brightnessLength seconds, using brightnessVel
	/// as the smoothing velocity.
	/// </summary>
	private float brightnessTarget = 1.0f;
	private float brightness = 1.0f;
	private float brightnessVel = 0.0f;
	private float brightnessLength = 0.0f;

	private bool activeTransition = false;
	private bool brightnessMode = false;
	private bool brightnessOnly = false;

	/// <summary>
	/// Timing uses Time.realtimeSinceStartup, so transitions and flashes go on at normal speed even
	/// when Time.timeScale is 0 or changed.
	/// </summary>
	private float deltaTime = 0.0f;
	private float lastTime = 0.0f;
	
    /// <summary>
    /// execute a simple one time manage control to setup default control setting.
    /// </summary>
	protected override void Initialize()
	{
		// Reset runs before tintTraps is set, so the default colours are written to the trap
		// materials at least once.
		Reset();
		
		// Don't tint traps when using high quality shading
		tintTraps = !QualityManager.HasHighQualityShading();
	}

/// <summary>
/// Determines if winter has started for caves.
/// </summary>
public void Start()
{
	// Determine if winter has started and you're in the Caves level
	if(MonoBehaviorSingleton<TrackManager>.Instance.MainTrackGenerator 
	   && MonoBehaviorSingleton<TrackManager>.Instance.MainTrackGenerator is DefaultTrackGenerator
	   && ((DefaultTrackGenerator)(MonoBehaviorSingleton<TrackManager>.Instance.MainTrackGenerator)).ActiveLocation == LocationType.IcyCaves) 
	{
		
		DefaultColor = DefaultCavesColor;
		// The cave skybox colour is used as the default skybox tint.
		DefaultSkyboxColor = DefaultCavesSkyboxColor;
		DefaultTerrainColor = DefaultCavesTerrainColor;
	}
}

	private void OnEnable()
	{
		// Resets the frame clock so the time spent disabled is not applied as one large step on
		// the next Update.
		lastTime = Time.realtimeSinceStartup;
		deltaTime = 0.0f;
	}

    /// <summary>
    /// simple one time manager destroy function to perform cleanups.
    /// </summary>
    protected override void Destroy()
	{
		Reset();
	}

    /// <summary>
    /// query to check if flash mode is active.
    /// </summary>
    /// <returns></returns>
	public bool IsFlashActive()
	{
		return flashMode;
	}

    /// <summary>
    /// query to check if it's in the middle of any transition.
    /// </summary>
    /// <returns></returns>
    public bool IsTransitionActive()
    {
		return activeTransition;
	}

	public void SetCharacterColor(Color c)
	{
		// Reuses the last colours written for the other groups, so only the character tint
		// changes.
		SetColors(lastTintedColor, lastTerrainColor, lastTrapColor, DefaultColor*DefaultCharacterTint*c, lastSkyboxColor);
	}

    /// <summary>
    /// core function that set the parameters for the lights, only call this function when you actually want to set a specific
    /// lighing condition. colors are chached in case they are the same
    /// </summary>
    /// <param name="tintedColor">
    /// A <see cref="Color"/>
    /// </param>
    /// <param name="terrainColor">
    /// A <see cref="Color"/>
    /// </param>
    /// <param name="trapColor">
    /// A <see cref="Color"/>
    /// </param>
    /// <param name="charColor">
    /// A <see cref="Color"/>
    /// </param>
    /// <param name="skyboxColor">
    /// A <see cref="Color"/>
    /// </param>
    private void SetColors(Color tintedColor, Color terrainColor, Color trapColor, Color charColor, Color skyboxColor)
    {
		// Each group is written only when its colour changed since the last call, which avoids
		// setting material properties every frame.
		if(lastTintedColor != tintedColor)
		{
			lastTintedColor = tintedColor;
			for (int i = 0; i < tintedMaterials.Length; i++)
            {
                tintedMaterials[i].SetColor("_TintColor", tintedColor);
            }
		}
		
		if(lastTerrainColor != terrainColor)
		{
			lastTerrainColor = terrainColor;
			for (int i = 0; i < terrainMaterials.Length; i++)
            {
                terrainMaterials[i].SetColor("_TintColor", terrainColor);
            }
		}
		
		// When tintTraps is false, the trap materials and lastTrapColor are left untouched.
		if(lastTrapColor != trapColor && tintTraps)
		{
			lastTrapColor = trapColor;
			for (int i = 0; i < trapsMaterials.Length; ++i)
			{
				trapsMaterials[i].SetColor("_TintColor", trapColor);
			}
		}
		
		if(lastCharColor != charColor)
		{
			lastCharColor = charColor;
			for (int i = 0; i < characterMaterials.Count; i++)
            {
				characterMaterials[i].SetColor("_TintColor", charColor);
			}
		}

		if (lastSkyboxColor != skyboxColor)
		{
			lastSkyboxColor = skyboxColor;
			// The skybox shader uses the _Tint property rather than _TintColor.
			skyboxMaterial.SetColor("_Tint", skyboxColor);
		}
    }
	
    /// <summary>
    /// this lighting mananger maintains a certain transition, when transition begins,
    /// the characterTowardsTint and terrainTotarstTint will both be the color specified in the parameter,
    /// also the skyboxFromTint will be skyboxTowardsTint; skyboxTowardsTint will be skyboxTint,
    /// 
    /// 
    /// At the moment the transition is in place, when calling the Update() function,
    /// the colors will be interpolated according to the timeCounter value;
    /// </summary>
    /// <param name="skybox">
    /// A <see cref="Color"/>
    /// </param>
    /// <param name="transitionLength">
    /// A <see cref="System.Single"/>
    /// </param>
	public void TintSkyboxTowards(Color skybox, float transitionLength)
	{
		// Keeps the current scene and terrain targets, so only the skybox, and the character
		// through its own blend, visibly change.
		TintSceneTowards(colorTowardsTint, skybox, terrainTowardsTint, transitionLength);
	}

	public void TintSceneTowardsDefaultColors(float transitionLength)
	{
		TintSceneTowards(DefaultColor, DefaultSkyboxColor, DefaultTerrainColor, transitionLength, DefaultCharacterTint);
	}

	public void TintCharacter (Color color, float transitionLength)
	{
		// Keeps the current targets for the scene, skybox and terrain, so only the character
		// colour blends.
		TintSceneTowards(colorTowardsTint, skyboxTowardsTint, terrainTowardsTint, transitionLength, color);
	}

	public void TintSceneTowards(Color color, Color skyboxColor, Color terrainColor, float transitionLength)
	{
		TintSceneTowards(color, skyboxColor, terrainColor, transitionLength, characterTowardsTint);
	}

	public void TintSceneTowards(Color color, Color skyboxColor, Color terrainColor, float transitionLength, Color characterColor)
	{
		activeTransition = true;
		// Each new transition starts from the previous target, not from the blend currently shown,
		// so starting one part way through another jumps to the old target first.
		skyboxFromTint = skyboxTowardsTint;
		skyboxTowardsTint = skyboxColor;
		skyboxDiff = skyboxTowardsTint - skyboxFromTint;
		
		characterFromTint = characterTowardsTint;
		characterTowardsTint = characterColor;
		characterDiff = characterTowardsTint - characterFromTint;
		
		terrainFromTint = terrainTowardsTint;
		terrainTowardsTint = terrainColor;
		terrainDiff = terrainTowardsTint - terrainFromTint;
		
		colorFromTint = colorTowardsTint;
		colorTowardsTint = color;
		colorDiff = colorTowardsTint - colorFromTint;
		
		this.transitionLength = transitionLength;
		// Restarts progress at zero; a transitionLength of 0 gives a progress of NaN or infinity
		// in Update instead of a clean jump.
		timeCounter = 0.0f;
	}
	
	public void SetBrightness(float brightness, float length, bool brightnessOnly = false)
	{
		brightnessVel = 0.0f;
		brightnessLength = length;
		brightnessTarget = brightness;
		// With brightnessOnly, brightness still eases in Update, but colours are only written
		// again when a transition or flash runs.
		brightnessMode = !brightnessOnly;
		this.brightnessOnly = brightnessOnly;
	}
	
    /// <summary>
    /// connects to the enterFlash mechanism for the LightingManager. At the momemnt that the flashCounter is smaller
    /// than flashLength. the enterFlash function will gradually interpolate between colors. Once flashCounter=FlashLength,
    /// the control setting will go back to the TintSceneTowards setting before the flash took place. This is ideal for
    /// creating dynamic highlighting elements and contrast to a scene.
    /// </summary>
    /// <param name="flashLength">
    /// how long the flash will last, aka when flashCounter will equal to this number.    
    /// </param>
	public void enterFlashMode(Gradient gradient, float flashLength)
	{
		enterFlashMode(gradient, flashLength, false);
	}
	
	public void enterFlashMode(Gradient gradient, float flashLength, bool onlyCharacter)
	{
		// A flash does not advance timeCounter, so the transition underneath it pauses until the
		// flash ends.
		flashMode = true;
		this.flashLength = flashLength;
		flashCounter = 0.0f;
		flashGradient = gradient;
		flashOnlyCharacter = onlyCharacter;
	}
	
	private void Update()
	{
		deltaTime = Time.realtimeSinceStartup - lastTime;

		// 'control setting' are the variables that deal with transition
		// if we are in a flash, stipulate the two control settings as 'flashing'
		// else use the normal one.
		
		if(brightnessMode || brightnessOnly)
		{
			// Eases brightness with the real frame time, so it is not affected by Time.timeScale.
			brightness = MathUtils.SmoothDamp(brightness, brightnessTarget, ref brightnessVel, brightnessLength, float.MaxValue, deltaTime);
		}
		// Within 0.001 of the target, brightness snaps to it and a brightness-only change ends.
		if(Mathf.Abs(brightnessTarget - brightness) < 0.001f)
		{
			brightness = brightnessTarget;
			brightnessOnly = false;
		}

		if(flashMode)
		{
			flashCounter += deltaTime;
			float flashProgress = flashCounter/flashLength;
			// The scene colours are taken from the paused transition progress, and the flash is
			// blended on top of them.
			float transitionProgress = Mathf.Clamp01(timeCounter/transitionLength);
			float invFlashProgress = 1.0f - flashProgress;
			if(flashCounter > flashLength)
			{
				flashMode = false;
				flashCounter = 0.0f;
				// Setting activeTransition makes the next frame use the transition branch, which
				// writes the scene colours again without the flash.
				activeTransition = true;
			}
			
			Color flashColor = flashGradient.Evaluate(flashProgress);
			Color tintedColor = (colorFromTint + (colorDiff*transitionProgress)) * brightness;
			Color terrainColor = (terrainFromTint + (terrainDiff*transitionProgress)) * brightness;
			Color skyboxColor = (skyboxFromTint + (skyboxDiff*transitionProgress)) * brightness;
			// The character is lit by the scene colour moved towards white by characterAttenuation
			// and then multiplied by the flash colour; with 0.5 attenuation, a tint of 0.4 becomes
			// 0.7 before the flash.
			Color characterColor = ((tintedColor * (1f - characterAttenuation)) + (Color.white * characterAttenuation)) * flashColor;
			Color trapColor = (tintedColor * (1f - trapsAttenuation)) + (Color.white * trapsAttenuation);
			// invFlashProgress runs from 1 to 0, so each group starts fully at the flash colour
			// and ends at the scene colour. At halfway the result is an even mix.
			skyboxColor = skyboxColor*(1.0f-invFlashProgress) + flashColor*(invFlashProgress);
			terrainColor = terrainColor*(1.0f-invFlashProgress) + flashColor*(invFlashProgress);
			tintedColor = tintedColor*(1.0f-invFlashProgress) + flashColor*(invFlashProgress);
			// With onlyCharacter set, the other groups keep their last colours, and only the
			// character receives the flash colour.
			if(!flashOnlyCharacter)
				SetColors(tintedColor, terrainColor, trapColor, characterColor, skyboxColor);
			else
				SetColors(lastTintedColor, lastTerrainColor, lastTrapColor, characterColor, lastSkyboxColor);			
		} 
		else if(activeTransition || brightnessMode)
		{
			timeCounter += deltaTime;
			// Progress is capped at the transition length, and the transition ends on the frame
			// that passes it.
			if(timeCounter > transitionLength)
			{
				timeCounter = transitionLength;
				activeTransition = false;
			}
			// A brightness change ends once it reaches its target; after that this branch runs
			// only while a transition remains.
			if(Mathf.Abs(brightnessTarget - brightness) < 0.001f)
			{
				brightness = brightnessTarget;
				brightnessMode = false;
			}

			// When only brightness is changing, the blend is held at its end point of 1.
			float transitionProgress = activeTransition ? Mathf.Clamp01(timeCounter/transitionLength) : 1f;
			Color tintedColor = (colorFromTint + (colorDiff*transitionProgress)) * brightness;
			Color terrainColor = (terrainFromTint + (terrainDiff*transitionProgress)) * brightness;
			Color skyboxColor = (skyboxFromTint + (skyboxDiff*transitionProgress)) * brightness;
			Color characterColor = (characterFromTint + (characterDiff*transitionProgress)) * brightness;
			Color trapColor = (tintedColor * (1f - trapsAttenuation)) + (Color.white * trapsAttenuation);
			// Using the scene colour before brightness is applied, so brightness affects the
			// character only once, through characterColor.
			characterColor = (((colorFromTint + (colorDiff*transitionProgress)) * (1f - characterAttenuation)) + (Color.white * characterAttenuation)) * characterColor;
			SetColors(tintedColor, terrainColor, trapColor, characterColor, skyboxColor);
		}
		lastTime = Time.realtimeSinceStartup;
	}
	
	/**
	 * Resets to default color state and sets transition and flash modes to off.
	 */
	public void Reset()
	{
		activeTransition = false;
		flashMode = false;
		brightnessMode = false;
		brightnessOnly = false;
		brightness = 1.0f;
		ResetToDefaultColors();		
	}
	
	public void ClearCharacterMaterials()
	{
		characterMaterials.Clear();
	}
	
	public void AddCharacterMaterial(Material material)
	{
		// Materials that belong to the scene, terrain or trap groups are refused, so no material
		// is tinted by two groups.
		if(System.Array.IndexOf(tintedMaterials, material) >= 0
			|| System.Array.IndexOf(terrainMaterials, material) >= 0
			|| System.Array.IndexOf(trapsMaterials, material) >= 0)
		{
			// NOTE: ignored materials come from the character mesh but are not tintable materials
			Debug.LogWarning("LightingManager.AddMaterial(): Ignoring material " + material);
			return;
		}
		// Only materials with a _TintColor property are kept, and duplicates are ignored.
		if (material.HasProperty("_TintColor") && !characterMaterials.Contains(material))
		{
			characterMaterials.Add(material);
		}		
	}

    /// <summary>
    /// set all coloring back to the default setting, both the actual coloring so as to for TintSceneTowards().
	/// characterTowardsTint and terrainTowardsTint will be set to DefaultColor and lighting is multiplied by the avatar tint.
	///  characterFromTint and terrainFromTint will start from the DefaultColor state
    /// </summary>
    public void ResetToDefaultColors()
	{
		// Writes the defaults scaled by the current brightness, then sets both ends of every blend
		// to the unscaled defaults so a later transition starts from them.
		SetColors(DefaultColor*brightness, DefaultTerrainColor*brightness, DefaultColor*brightness, DefaultColor*DefaultCharacterTint*brightness, DefaultSkyboxColor*brightness);
		characterTowardsTint = DefaultColor*DefaultCharacterTint;
		skyboxTowardsTint = DefaultSkyboxColor;
		terrainTowardsTint = DefaultTerrainColor;
		colorTowardsTint = DefaultColor;		
		characterFromTint = DefaultColor*DefaultCharacterTint;
		skyboxFromTint = DefaultSkyboxColor;
		terrainFromTint = DefaultTerrainColor;
		colorFromTint = DefaultColor;
	}
}
