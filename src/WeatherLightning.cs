/*
 * Lightning-storm weather. It tints the scene and sky, turns on rainfall particles and, at
 * standard quality or above, keeps a rotating vortex hovering ahead of the camera whose alpha
 * rises and falls over the weather's duration. Background thunder plays on a random timer
 * throughout. Unless the weather is cosmetic, strikes spawn on a separate random timer between the
 * opening and closing transition windows, at a random point on open track ahead of the player,
 * using objects from LightningPool. Each strike flashes the scene lighting and snaps to the ground
 * found below it, and stopping returns all strikes to the pool.
 */
using UnityEngine;

[System.Serializable]
public class LightningParametersPerLevel
{
    public bool moveLightning;
    /// <summary>
    /// Bounds for how far along the track ahead a strike lands; AddLightning picks from two bands
    /// inside them.
    /// </summary>
    public float lightningAheadDistanceMin = 100f;
    public float lightningAheadDistanceMax = 300f;
    /// <summary>
    /// Passed to the pool as the strike's lifetime range.
    /// </summary>
    public float lightningMinLife = 3f;
    public float lightningMaxLife = 7f;
    /// <summary>
    /// Bounds in seconds for the random gap between strikes.
    /// </summary>
    public float minTimeBetweenLightnings = 1f;
    public float maxTimeBetweenLightnings = 2f;
    public float moveLightningSpeed = 5;
}

public class WeatherLightning : Weather
{
    public GameObject meteorStormVortex;
    public GameObject vortexMesh;
    public Gradient flashGradient = new Gradient();
    public Color skyColor = Color.red;
    public Color vortexColor = Color.red;
    public Color weatherColor = Color.red;
    public float weatherColorTransitionTime = 1.0f;
    public float meteorTargetDistance = 200;
    public LightningParametersPerLevel[] parametersPerLevel;
    public float thunderSoundMinTime = 2.0f;
    public float thunderSoundMaxTime = 5.0f;

    private float nextLightningTime = 0.0f;
    LightningParametersPerLevel parameters;
    
    Vector3 vortexVel;
    Material vortexMaterial;
    private float nextThunderSoundTime = 0f;

    public void Awake()
    {
        meteorStormVortex.SetActive(false);
        // Detached from its parent, so the world position set each frame is not affected by this
        // object's transform.
        meteorStormVortex.transform.parent = null;
        vortexMaterial = vortexMesh.renderer.material;
        // The pool blends the character from this colour toward blue near strikes.
        MonoBehaviorSingleton<LightningPool>.Instance.characterBaseTint = weatherColor;
    }

    public override bool CanBeStarted()
    {
        if(DefaultTrackGenerator.Instance.ActiveLocation == LocationType.IcyCaves || MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal || MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive)
        {
            return false;
        }
        return true;
    }

    protected override void OnStartWeather()
    {
        if (level < parametersPerLevel.Length)
        {
            parameters = parametersPerLevel[level];
        }
        else
        {
            parameters = parametersPerLevel[parametersPerLevel.Length - 1];
        }
        if (QualityManager.HasWeatherParticles())
        {
            MonoBehaviorSingleton<CameraWeatherEffects>.Instance.snowfall.rainfall.enableEmission = true;
        }
        nextLightningTime = Random.Range(parameters.minTimeBetweenLightnings, parameters.maxTimeBetweenLightnings);
        nextThunderSoundTime = Random.Range(thunderSoundMinTime, thunderSoundMaxTime);
        MonoBehaviorSingleton<LightingManager>.Instance.TintSceneTowards(weatherColor, skyColor, weatherColor, weatherColorTransitionTime);
        if (QualityManager.IsAtLeastQuality(Quality.STANDARD))
        {
            Vector3 direction = Camera.mainCamera.transform.forward;
            // Zeroing y without renormalising means a pitched camera puts the vortex less than 600
            // units ahead horizontally.
            direction.y = 0;

            meteorStormVortex.SetActive(true);
            meteorStormVortex.transform.position = Camera.mainCamera.transform.position + direction * 600.0f + Vector3.up * 250.0f;
            // Elapsed time is 0 here, so rotation starts at identity and alpha at 0, letting the
            // vortex fade in.
            meteorStormVortex.transform.rotation = Quaternion.Euler(0, -(totalDuration - duration) * 30, 0);

            vortexColor.a = 0;
            vortexMaterial.SetColor("_TintColor", vortexColor);
        }
    }

    protected override void OnStopWeather()
    {
        MonoBehaviorSingleton<LightningPool>.Instance.ReturnAll();
        if (QualityManager.HasWeatherParticles())
        {
            MonoBehaviorSingleton<CameraWeatherEffects>.Instance.snowfall.rainfall.enableEmission = false;
        }
        meteorStormVortex.SetActive(false);
    }

    protected override void OnUpdateWeather()
    {
        if (QualityManager.IsAtLeastQuality(Quality.STANDARD))
        {
            // The fraction of the duration already elapsed, from 0 to 1.
            float normalizedTime = Mathf.Clamp01((totalDuration - duration) / totalDuration);

            Vector3 direction = Camera.mainCamera.transform.forward;
            direction.y = 0;

            Vector3 nextPosition = Camera.mainCamera.transform.position + direction * 600.0f + Vector3.up * 250.0f;
            // Trails the camera-relative target with a 2 second smooth time instead of snapping to
            // it.
            meteorStormVortex.transform.position = Vector3.SmoothDamp(meteorStormVortex.transform.position, nextPosition, ref vortexVel, 2f);
            // Turns 30 degrees per elapsed second.
            meteorStormVortex.transform.rotation = Quaternion.Euler(0, -(totalDuration - duration) * 30, 0);
            // A triangle ramp: 0 at the start and end, 1 halfway. At normalizedTime 0.25 the alpha
            // is 0.5.
            vortexColor.a = (0.5f - Mathf.Abs(normalizedTime - 0.5f)) * 2;
            vortexMaterial.SetColor("_TintColor", vortexColor);
        }

        // Thunder plays even when the weather is cosmetic.
        nextThunderSoundTime -= Time.deltaTime;
        if(nextThunderSoundTime < 0)
        {
            nextThunderSoundTime = Random.Range(thunderSoundMinTime, thunderSoundMaxTime);
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_WEATHER_LIGHTNING_BACKGROUND);
        }

        if(!cosmetic)
        {
            // No strikes fall during the opening or closing transition window.
            if (totalDuration - duration > weatherColorTransitionTime && duration > weatherColorTransitionTime) {
                nextLightningTime -= Time.deltaTime;
                if (nextLightningTime < 0) {
                    nextLightningTime = Random.Range(parameters.minTimeBetweenLightnings, parameters.maxTimeBetweenLightnings);
                    AddLightning();
                }
            }
        }
    }

    private void AddLightning()
    {
        PlayerAvatar player = CharHelper.GetAvatar();
        if(!player)
        {
            return;
        }
        TrackChunkHitInfo hitInfo = player.physics.lastChunkBelowHitInfo;

        if (hitInfo.chunk != null)
        {
            float range = parameters.lightningAheadDistanceMax - parameters.lightningAheadDistanceMin;
            // With min 100 and max 300 the range is 200, so the base distance is 100–150. Half the
            // time 100–150 more is added, giving 200–300, so strikes never land between 150 and
            // 200 ahead.
            float minDistanceRnd = Random.Range(parameters.lightningAheadDistanceMin, (parameters.lightningAheadDistanceMin + range * 0.25f));
            if (Random.value > 0.5f)
            {
                minDistanceRnd += range * Random.Range(0.5f, 0.75f);
            }
            TrackChunkHitInfo aheadInfo = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkAheadInfo(hitInfo.chunk, hitInfo.waypoint.trackDistanceAbsolute, minDistanceRnd);
            // Needs open sky over a floored chunk, and no portal or tutorial.
            if (aheadInfo.chunk != null && !aheadInfo.chunk.sidewallMeshGenerator.hasCeiling && aheadInfo.chunk.trackMeshGenerator.hasFloor && !MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal && !MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive)
            {
                // The sideways offset stays within 70% of the half width on either side of the
                // centre.
                Vector3 position = aheadInfo.waypoint.GetTrackPosition(Random.Range(-Random.value * 0.7f * aheadInfo.waypoint.halfWidth, Random.value * 0.7f * aheadInfo.waypoint.halfWidth));

                GameObject lightning = MonoBehaviorSingleton<LightningPool>.Instance.GetLightning(parameters.lightningMinLife, parameters.lightningMaxLife);
                // If the pool is empty the strike is skipped, along with its flash and sparks.
                if (lightning == null)
                    return;
                lightning.transform.position = position;
                // Points upward with a small random tilt.
                lightning.transform.rotation = Quaternion.LookRotation((Vector3.up + Random.insideUnitSphere*0.2f).normalized);
                Lightning lightningScript = lightning.GetComponent<Lightning>();
                lightningScript.move = parameters.moveLightning;
                lightningScript.moveSpeed = parameters.moveLightningSpeed;

                // The flash is skipped only when the player is dead and the death was by
                // electrocution.
                if ( player.Alive || player.flags.deathType != AvatarDeathType.Electrocuted) {
                    MonoBehaviorSingleton<LightingManager>.Instance.enterFlashMode(flashGradient, 0.4f);
                }

                RaycastHit hit;
                // Casts down 60 units from 30 above with layer mask 10240. On a hit, the strike
                // moves to the surface and sparks appear 2 units out along the normal; otherwise
                // it stays at the track position.
                if (Physics.Raycast(position + Vector3.up * 30, Vector3.down, out hit, 60, 10240))
                {
                    MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayLightningSparks(hit.point + hit.normal * 2.0f);
                    lightning.transform.position = hit.point;
                }
            }
        }
    }
}
