/*
 * Drives a meteor-shower weather whose strength comes from a per-level parameter row. Starting
 * picks the row, tints the scene, enables ash where supported and, on standard quality or better,
 * shows a spinning vortex high ahead of the camera. Each update lets the vortex trail the camera
 * and fade in and out. On a random timer, it also drops a pooled meteor on open, floored track
 * ahead of the player.
 */
using System;
using UnityEngine;

/// <summary>
/// One row per weather level; OnStartWeather uses the row at the level index, clamped to the last
/// row.
/// </summary>
[Serializable]
public class MeteorShowerParametersPerLevel
{
    public bool createMeteorItem;
    public bool meteorItemExplodesWhenPlayerNear;
    public float meteorAheadDistanceMin = 100.0f;
    public float meteorAheadDistanceMax = 300.0f;
    public float minTimeBetweenMeteors = 0.2f;
    public float maxTimeBetweenMeteors = 0.5f;
    public float minMeteorScale = 1f;
    public float maxMeteorScale = 3f;
    public float accuracy = 1f;
}

public class WeatherMeteorShower : Weather
{
    public GameObject meteorStormVortex;
    public GameObject vortexMesh;
    public MeteorShowerParametersPerLevel[] parametersPerLevel;
    public Color skyColor = Color.red;
    public Color vortexColor = Color.red;
    public Color weatherColor = Color.red;
    public float weatherColorTransitionTime = 1f;
    public Color ultraWeatherColor = Color.red;
    public float meteorTargetDistance = 200f;

    private float nextMeteorTime;
    private MeteorShowerParametersPerLevel parameters;
    private Vector3 vortexVel;
    private Material vortexMaterial;

    public void Awake()
    {
        meteorStormVortex.SetActive(false);
        meteorStormVortex.transform.parent = null;

        if (QualityManager.HasHighQualityShading())
        {
            // High-quality shading cuts the sky tint to a fifth and uses the ultra weather color
            // for the whole run.
            skyColor *= 0.2f;
            weatherColor = ultraWeatherColor;
        }

        // Reading renderer.material gives this renderer its own material copy, so the tint changes
        // below leave the shared asset alone.
        vortexMaterial = vortexMesh.renderer.material;
    }

    /// <summary>
    /// Returning false here also makes WeatherManager stop a running shower, so entering Icy Caves,
    /// a portal or the tutorial ends it.
    /// </summary>
    public override bool CanBeStarted()
    {
        if (DefaultTrackGenerator.Instance.ActiveLocation == LocationType.IcyCaves ||
            TrackManager.Instance.InsidePortal ||
            TrackManager.Instance.TutorialActive)
        {
            return false;
        }

        return true;
    }

    protected override void OnStartWeather()
    {
        // Levels past the table use its last row: with four rows, level 7 takes row 3.
        if (level < parametersPerLevel.Length)
        {
            parameters = parametersPerLevel[level];
        }
        else
        {
            parameters = parametersPerLevel[parametersPerLevel.Length - 1];
        }

        nextMeteorTime = UnityEngine.Random.Range(parameters.minTimeBetweenMeteors, parameters.maxTimeBetweenMeteors);

        LightingManager.Instance.TintSceneTowards(weatherColor, skyColor, weatherColor, weatherColorTransitionTime);

        if (QualityManager.HasWeatherParticles())
        {
            CameraWeatherEffects.Instance.snowfall.ashes.enableEmission = true;
        }

        if (QualityManager.IsAtLeastQuality(Quality.STANDARD))
        {
            Vector3 forward = Camera.mainCamera.transform.forward;
            forward.y = 0;

            meteorStormVortex.SetActive(true);
            meteorStormVortex.transform.position = Camera.mainCamera.transform.position + forward * 600 + Vector3.up * 250;
            meteorStormVortex.transform.rotation = Quaternion.Euler(0, -(totalDuration - duration) * 30, 0);

            vortexColor.a = 0f;
            vortexMaterial.SetColor("_TintColor", vortexColor);
        }
    }

    protected override void OnStopWeather()
    {
        meteorStormVortex.SetActive(false);

        if (QualityManager.HasWeatherParticles())
        {
            CameraWeatherEffects.Instance.snowfall.ashes.enableEmission = false;
        }
    }

    protected override void OnUpdateWeather()
    {
        // (totalDuration - duration) / totalDuration, clamped to 0..1; totalDuration 20 and
        // duration 15 give 0.25.
        float durationRatio = Mathf.Clamp01((totalDuration - duration) / totalDuration);

        if (QualityManager.IsAtLeastQuality(Quality.STANDARD))
        {
            Vector3 forward = Camera.mainCamera.transform.forward;
            forward.y = 0;
            Vector3 vortexPosition = Camera.mainCamera.transform.position + forward * 600 + Vector3.up * 250;

            meteorStormVortex.transform.position = Vector3.SmoothDamp(meteorStormVortex.transform.position, vortexPosition, ref vortexVel, 2.0f);
            meteorStormVortex.transform.rotation = Quaternion.Euler(0, -(totalDuration - duration) * 30, 0);
            // Alpha forms a triangle over that ratio, 0 at both ends and 1 at 0.5; a ratio of 0.25
            // gives (0.5 - 0.25) * 2 = 0.5.
            vortexColor.a = ((0.5f - Mathf.Abs(durationRatio - 0.5f)) * 2f);
            vortexMaterial.SetColor("_TintColor", vortexColor);
        }

        // Only non-cosmetic showers drop meteors, and only while both (totalDuration - duration)
        // and duration exceed weatherColorTransitionTime. With totalDuration 10 and a 1-second
        // transition, duration must lie strictly between 1 and 9.
        if (!cosmetic && totalDuration - duration > weatherColorTransitionTime && duration > weatherColorTransitionTime)
        {
            nextMeteorTime -= Time.deltaTime;

            // The timer is rearmed only when a meteor is attempted. While the avatar is dead or
            // hitting a wall it stays negative, then fires on the first frame that allows it.
            if (nextMeteorTime < 0 && CharHelper.GetAvatarAlive()
                && CharHelper.GetAvatarState() != ActionCode.HIT_WALL)
            {
                nextMeteorTime = UnityEngine.Random.Range(parameters.minTimeBetweenMeteors, parameters.maxTimeBetweenMeteors);

                AddMeteor();
            }
        }
    }

    private void AddMeteor()
    {
        PlayerAvatar avatar = CharHelper.GetAvatar();
        TrackChunkHitInfo playerChunkInfo = avatar.physics.lastChunkBelowHitInfo;

        if (playerChunkInfo.chunk != null)
        {
            TrackChunkHitInfo chunkHitInfo =
                TrackManager.Instance.CurrentPath.GetChunkAheadInfo(playerChunkInfo.chunk,
                                        playerChunkInfo.waypoint.trackDistanceAbsolute,
                                        UnityEngine.Random.Range(parameters.meteorAheadDistanceMin, parameters.meteorAheadDistanceMax));

            // Meteors only target chunks with no ceiling and with a floor, and never inside a
            // portal or the tutorial.
            if (chunkHitInfo.chunk != null && !chunkHitInfo.chunk.sidewallMeshGenerator.hasCeiling &&
                chunkHitInfo.chunk.trackMeshGenerator.hasFloor &&
                !TrackManager.Instance.InsidePortal &&
                !TrackManager.Instance.TutorialActive)
            {
                Vector3 targetWaypoint;

                if (UnityEngine.Random.value < parameters.accuracy)
                {
                    // On-target shots land within 0.7 half-widths either side of the center, and
                    // Random.value shrinks each bound again, so hits cluster toward the middle;
                    // misses land 1.2 to 2 half-widths out on a random side.
                    targetWaypoint = chunkHitInfo.waypoint.GetTrackPosition(UnityEngine.Random.Range(-UnityEngine.Random.value * 0.7f * chunkHitInfo.waypoint.halfWidth, UnityEngine.Random.value * 0.7f * chunkHitInfo.waypoint.halfWidth));
                }
                else
                {
                    targetWaypoint = chunkHitInfo.waypoint.GetTrackPosition(MathUtils.RandomSign() * UnityEngine.Random.Range(chunkHitInfo.waypoint.halfWidth * 1.2f, chunkHitInfo.waypoint.halfWidth * 2f));
                }

                float xSign = MathUtils.RandomSign();
                // The spawn point lies meteorTargetDistance times the midpoint of the track normal
                // and the randomly flipped tangent away from the target, so meteors fall in
                // diagonally.
                Vector3 fromPosition = targetWaypoint + UnityEngine.Vector3.Lerp(chunkHitInfo.waypoint.tangent * xSign, chunkHitInfo.waypoint.normal, 0.5f) * meteorTargetDistance;
                Quaternion rotation = Quaternion.LookRotation((targetWaypoint - fromPosition).normalized);

                GameObject meteorGO = MeteorPool.Instance.GetMeteor(GetMeteorType());

                if (meteorGO == null)
                {
                    // With no meteor from the pool this attempt is dropped; the timer was already
                    // rearmed, so the next one waits a full interval.
                    return;
                }

                float meteorScale = UnityEngine.Random.Range(parameters.minMeteorScale, parameters.maxMeteorScale);

                meteorGO.transform.position = fromPosition;
                meteorGO.transform.rotation = rotation;
                meteorGO.transform.localScale = new Vector3(meteorScale, meteorScale, meteorScale);

                Meteor meteor = meteorGO.GetComponent<Meteor>();
                meteor.targetChunk = chunkHitInfo.chunk;
                meteor.createMeteorItem = parameters.createMeteorItem;
                meteor.meteorItemExplodesWhenPlayerNear = parameters.meteorItemExplodesWhenPlayerNear;

                SoundManager.Instance.PlayFx(SndIdInGame.SND_WEATHER_METEOR_SPAWN);
            }
        }
    }

    /// <summary>
    /// Pool variant: 2 when the item explodes near the player, 1 when a meteor item is left, else
    /// 0; the explode flag wins when both are set.
    /// </summary>
    private int GetMeteorType()
    {
        if (parameters.meteorItemExplodesWhenPlayerNear)
        {
            return 2;
        }

        if (parameters.createMeteorItem)
        {
            return 1;
        }

        return 0;
    }
}
