/*
 * Blizzard weather. Over the transition time at the start, fog closes in from the fog manager's
 * distances to per-level distances, and it opens back up in the last transition seconds; the snow
 * materials' _TexContribution follows the same curve. Start also picks a random wind angle that
 * skews the camera blizzard particles and feeds the wind manager, tints the scene when shading is
 * not high quality, and starts a looping sound. Stopping fades out that sound and restores
 * particles, wind, fog and materials.
 */
using UnityEngine;

[System.Serializable]
public class BlizzardParametersPerLevel
{
    /// <summary>
    /// Fog far and near distances reached at full blizzard strength for one level.
    /// </summary>
    public float farDistance = 100;
    public float nearDistance = 20;
}

public class WeatherBlizzard : Weather
{
    /// <summary>
    /// In degrees; the random wind angle lies within plus or minus this value.
    /// </summary>
    public const float MAX_WIND_DIRECTION = 60;
    public Color weatherColor = Color.red;
    public float weatherColorTransitionTime = 1.0f;
    public Material[] snowMaterials;
    public BlizzardParametersPerLevel[] parametersPerLevel;

    private BlizzardParametersPerLevel parameters;
    private float timeCounter = 0;
    private float windDirection;
    private SoundChannel soundChannelBlizzardLoop;

    public void Awake()
    {
    }

    public override bool CanBeStarted()
    {
        // Refused in the icy caves location, inside a portal and during the tutorial.
        if(DefaultTrackGenerator.Instance.ActiveLocation == LocationType.IcyCaves || MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal || MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive)
        {
            return false;
        }
        return true;
    }

    public override void Reset()
    {
        if (QualityManager.HasHighQualityShading())
        {
            for (int index = 0; index < snowMaterials.Length; index++)
            {
                if (snowMaterials[index].HasProperty("_TexContribution"))
                    snowMaterials[index].SetFloat("_TexContribution", 1);
            }
        }
    }

    protected override void OnStartWeather()
    {
        // Levels beyond the array reuse its last entry.
        if (level < parametersPerLevel.Length)
        {
            parameters = parametersPerLevel[level];
        }
        else
        {
            parameters = parametersPerLevel[parametersPerLevel.Length - 1];
        }
        windDirection = Random.Range(-1.0f, 1.0f) * MAX_WIND_DIRECTION;
        if ( !QualityManager.HasHighQualityShading() )
        {
            MonoBehaviorSingleton<LightingManager>.Instance.TintSceneTowards(weatherColor, Color.white * 2, weatherColor, weatherColorTransitionTime);
        }
        if (QualityManager.IsAtLeastQuality(Quality.STANDARD))
        {
            BlizzardParticles blizzard = MonoBehaviorSingleton<CameraWeatherEffects>.Instance.blizzard;
            blizzard.gameObject.SetActive(true);
            blizzard.particles.enableEmission = true;
            blizzard.transform.localRotation = Quaternion.identity;
            Vector3 pos = blizzard.transform.localPosition;
            // Example: a windDirection of 30 shifts the particles 15 units sideways, turns them 30
            // degrees, and gives the wind manager -0.5.
            blizzard.transform.localPosition = new Vector3(windDirection/2, pos.y, pos.z);
            blizzard.transform.localRotation = Quaternion.Euler(0, windDirection, 0);
        }
        // Negated and scaled into -1..1.
        MonoBehaviorSingleton<WindManager>.Instance.SetRelativeWindDirection(- windDirection / MAX_WIND_DIRECTION);
        MonoBehaviorSingleton<WindManager>.Instance.windMagnitude = 30f;
        soundChannelBlizzardLoop = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_WEATHER_BLIZZARD_LOOP);
    }

    protected override void OnStopWeather()
    {
        MonoBehaviorSingleton<CameraWeatherEffects>.Instance.blizzard.gameObject.SetActive(false);
        MonoBehaviorSingleton<WindManager>.Instance.windMagnitude = 0.0f;
        MonoBehaviorSingleton<FogShaderManager>.Instance.ResetFogSettings();
        timeCounter = 0;
        if(soundChannelBlizzardLoop != null)
        {
            soundChannelBlizzardLoop.FadeOut(1f);
            soundChannelBlizzardLoop = null;
        }

        if (QualityManager.HasHighQualityShading())
        {
            for (int index = 0; index < snowMaterials.Length; index++)
            {
                if(snowMaterials[index].HasProperty("_TexContribution"))
                    snowMaterials[index].SetFloat("_TexContribution", 1);
            }
        }
    }

    protected override void OnUpdateWeather()
    {
        float value = 0f;

        // value falls from 1 to 0 over the first transition time and rises from 0 to 1 over the
        // last. At 1 the fog uses the manager's distances; at 0 it uses full blizzard fog. With a
        // 1 second transition, value is 0.75 after 0.25 seconds.
        if (duration > weatherColorTransitionTime)
        {
            timeCounter += Time.deltaTime;
            if (timeCounter > weatherColorTransitionTime)
            {
                timeCounter = weatherColorTransitionTime;
            }
            value = 1 - Mathf.Clamp01(timeCounter / weatherColorTransitionTime);
        }
        else
        {
            value = 1 - Mathf.Clamp01(duration / weatherColorTransitionTime);
            // Emission stops during the last transition time, so particles thin out before
            // OnStopWeather hides the object.
            MonoBehaviorSingleton<CameraWeatherEffects>.Instance.blizzard.particles.enableEmission = false;
        }
        if ( QualityManager.HasHighQualityShading() )
        {
            // The materials sit at 1 outside a blizzard, because Reset and stop both write 1, and
            // ease toward 0 at full strength.
            float shaderValue = Mathf.SmoothStep(0,1,value);
            for (int index = 0; index < snowMaterials.Length; index++)
            {
                if (snowMaterials[index].HasProperty("_TexContribution"))
                    snowMaterials[index].SetFloat("_TexContribution", shaderValue);
            }
        }

        float finalDistance = Mathf.Lerp(parameters.farDistance, MonoBehaviorSingleton<FogShaderManager>.Instance.fogFar, value);
        float nextDistance = Mathf.Lerp(parameters.nearDistance, MonoBehaviorSingleton<FogShaderManager>.Instance.fogNear, value);
        // Fog is written only during the two transitions; in between it keeps the last value set.
        if (duration < weatherColorTransitionTime || timeCounter < weatherColorTransitionTime)
            MonoBehaviorSingleton<FogShaderManager>.Instance.SetFogFar(finalDistance, nextDistance);
    }
}
