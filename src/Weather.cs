/*
 * Base for timed weather effects. StartWeather picks a level and a random duration and calls the
 * subclass start hook; UpdateWeather counts the duration down and runs the update hook until it
 * expires, then stops and tints the scene back. Subclasses override the On* hooks, Reset and
 * CanBeStarted, and the running flag turns repeated start or stop calls into no-ops.
 */
using UnityEngine;

public class Weather : MonoBehaviour
{
    public string weatherStartDescription = "Weather lvl {0} Starting";
    public WeatherType weatherType;
    public float minDuration = 10;
    public float maxDuration = 30;
    protected float duration;
    protected float totalDuration;
    protected int level;
    protected bool cosmetic;
    protected WeatherManager weatherManager;
    private bool running;

    public bool Running
    {
        get
        {
            return running;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }
    }

    public bool Cosmetic
    {
        get
        {
            return cosmetic;
        }
    }

    public virtual bool CanBeStarted()
    {
        return true;
    }

    public void StartWeather(WeatherManager weatherManager, int level)
    {
        if (!running)
        {
            running = true;
            // A negative level marks the weather as cosmetic: -3 runs at level 3 with cosmetic
            // set. The value is then clamped to 0..4.
            if (level < 0)
            {
                level = -level;
                cosmetic = true;
            }
            else
            {
                cosmetic = false;
            }
            this.level = Mathf.Clamp(level, 0, 4);
            this.weatherManager = weatherManager;
            // && binds before ||, so the long duration applies in mob mode with a weather
            // requirement, or in any versus mode.
            if (GameModeManager.GetMode() == GameMode.Mob && MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.WeatherId != FredMobWeatherType.NONE
                || GameModeManager.IsAnyVersusMode())
            {
                // 9999 seconds in practice keeps the weather running until StopWeather is called
                // from outside.
                duration = 9999.0f;
            }
            else
            {
                duration = Random.Range(minDuration, maxDuration);
            }
            // Kept so subclasses can compute elapsed time as totalDuration - duration.
            totalDuration = duration;
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_WEATHER_START);
            OnStartWeather();
        }
    }

    protected virtual void OnStartWeather()
    {
    }

    public void StopWeather()
    {
        if (running)
        {
            running = false;
            OnStopWeather();
        }
    }

    protected virtual void OnStopWeather()
    {
    }

    public virtual void Reset()
    {
    }

    /// <summary>
    /// Only counts down when something calls it each frame, and it uses the frame delta.
    /// </summary>
    public void UpdateWeather()
    {
        if (running)
        {
            duration -= Time.deltaTime;
            if (duration > 0)
            {
                OnUpdateWeather();
            }
            else
            {
                StopWeather();
                // Default colours are restored over one second, except inside a portal or during
                // the tutorial.
                if (!MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal && !MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive)
                    MonoBehaviorSingleton<LightingManager>.Instance.TintSceneTowardsDefaultColors(1.0f);
            }
        }
    }

    protected virtual void OnUpdateWeather()
    {
    }
}
