/*
 * Runs at most one weather at a time during play. Update counts down a random gap between
 * weathers, frozen inside portals and tutorials, and either ticks the active weather or picks a
 * new one. A mob or versus track that names a weather gets that one; Normal mode and weatherless
 * mobs get a random one. A weather ends when it stops running or can no longer start, which may
 * dispatch a survivedWeather mission event and draws the next gap. Reset stops the active weather,
 * resets every weather, destroys spawned weather objects and draws a fresh gap.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeatherManager : MonoBehaviorSingleton<WeatherManager>
{
    public const int MAX_WEATHER_LEVEL = 4;
    /// <summary>
    /// Seconds of play time before Update does anything.
    /// </summary>
    public const float WEATHER_START_TIME_DELAY = 1f;
    public Weather[] weathers;
    public float minTimeBetweenWeathers;
    public float maxTimeBetweenWeathers;
    private Weather activeWeather;
    /// <summary>
    /// Seconds left until a random weather may start; read only in Normal mode and in Mob mode when
    /// the mob requires no weather.
    /// </summary>
    private float nextWeatherTime;
    /// <summary>
    /// Objects spawned through AddWeatherGameObject, all destroyed by Reset.
    /// </summary>
    private List<GameObject> weatherObjects = new List<GameObject>();

    protected override void Initialize()
    {
        Reset();
    }

    public T GetWeatherByType<T>() where T : Weather
    {
        foreach (Weather weather in weathers)
        {
            if (weather is T)
            {
                return (T)weather;
            }
        }

        return null;
    }

    public Weather ActiveWeather
    {
        get { return activeWeather; }
    }

    public WeatherType ActiveWeatherType
    {
        get { return (activeWeather != null ? activeWeather.weatherType : WeatherType.None); }
    }

    public int ActiveWeatherLevel
    {
        get { return (activeWeather != null ? activeWeather.Level : 0); }
    }

    public void Update()
    {
        // Each guard returns early. While paused, during the introduction, before the track exists
        // or in the first second of play, nothing counts down or changes.
        if (PauseManager.Pause) { return; }
        if (IntroductionManager.Instance.IsIntroductionActive()) { return; }
        if (!TrackManager.IsInitialized()) { return; }
        if (GameLogic.PlayTime < WEATHER_START_TIME_DELAY) { return; }

        // The countdown freezes inside portals and tutorials, while an active weather keeps
        // updating there.
        if (!TrackManager.Instance.InsidePortal && !TrackManager.Instance.TutorialActive)
        {
            nextWeatherTime -= Time.deltaTime;
        }

        if (activeWeather != null)
        {
            UpdateActiveWeather();
        }
        else if (GameModeManager.AllowWeathers())
        {
            // A new weather is only considered while none is active and the game mode allows
            // weathers.
            SelectWeather();
        }
    }

    private void SelectWeather()
    {
        switch (GameModeManager.GetMode())
        {
            case GameMode.Mob:

                // A required mob weather starts at once at the mob's level, ignoring the
                // countdown; without one, Mob mode falls back to random picks.
                if (MobMissionManager.Instance.CurrentMob.Requirements.WeatherId != FredMobWeatherType.NONE)
                {
                    switch (MobMissionManager.Instance.CurrentMob.Requirements.WeatherId)
                    {
                        case FredMobWeatherType.METEOR:
                            StartWeather(GetWeather(WeatherType.Meteor), MobMissionManager.Instance.CurrentMob.Requirements.WeatherLevel);
                            break;
                        case FredMobWeatherType.LIGHTNING:
                            StartWeather(GetWeather(WeatherType.Lightning), MobMissionManager.Instance.CurrentMob.Requirements.WeatherLevel);
                            break;
                        case FredMobWeatherType.BLIZZARD:
                            StartWeather(GetWeather(WeatherType.Blizzard), MobMissionManager.Instance.CurrentMob.Requirements.WeatherLevel);
                            break;
                        case FredMobWeatherType.NONE:
                            break;
                    }
                }
                else if (nextWeatherTime < 0)
                {
                    SelectRandomWeather();
                }
                break;
            case GameMode.VersusSinglePlayer:
            case GameMode.VersusMultiplayerSendMatch:
            case GameMode.VersusMultiplayerReplyMatch:

                // Versus tracks only ever get their fixed weather, never a random one.
                if (VersusManager.Instance.CurrentVersus.track.weather != WeatherType.None)
                {
                    StartWeather(GetWeather(VersusManager.Instance.CurrentVersus.track.weather), VersusManager.Instance.CurrentVersus.track.weatherLevel);
                }

                break;
            case GameMode.Normal:
                if (nextWeatherTime < 0)
                {
                    SelectRandomWeather();
                }
                break;
        }
    }

    private void UpdateActiveWeather()
    {
        // When CanBeStarted turns false, the weather stops at once with no survivedWeather event.
        // Outside portals and tutorials, the scene tint then eases back to default over one
        // second.
        if (activeWeather.CanBeStarted())
        {
            activeWeather.UpdateWeather();

            // Natural end: survivedWeather is sent only if the avatar lives, then a new gap
            // between min and max seconds is drawn.
            if (!activeWeather.Running)
            {
                activeWeather.StopWeather();

                if (CharHelper.GetAvatarAlive())
                {
                    MissionEventFactory.DispatchWeatherEvent("survivedWeather");
                }

                activeWeather = null;

                nextWeatherTime = Random.Range(minTimeBetweenWeathers, maxTimeBetweenWeathers);
            }
        }
        else
        {
            activeWeather.StopWeather();

            if (!TrackManager.Instance.InsidePortal && !TrackManager.Instance.TutorialActive)
            {
                LightingManager.Instance.TintSceneTowardsDefaultColors(1f);
            }

            activeWeather = null;

            nextWeatherTime = Random.Range(minTimeBetweenWeathers, maxTimeBetweenWeathers);
        }
    }

    private void SelectRandomWeather()
    {
        if (weathers.Length == 0)
        {
            return;
        }

        DifficultyByDistance difficulty = DifficultyParameters.Instance.GetDifficultyByDistance();
        // Integer Random.Range excludes the upper bound, hence the +1; minWeatherLevel 1 and
        // maxWeatherLevel 3 give level 1, 2 or 3.
        int level = Random.Range(difficulty.minWeatherLevel, difficulty.maxWeatherLevel + 1);
        
        int randomIndex = Random.Range(0, weathers.Length);
        // If the picked weather can't start here, nothing starts. The countdown stays negative, so
        // another pick happens next frame.
        if (weathers[randomIndex].CanBeStarted())
        {
            StartWeather(weathers[randomIndex], level);
        }
    }

    private void StartWeather(Weather weather, int level)
    {
        if (!weather.CanBeStarted())
        {
            return;
        }

        // Replacing a running weather counts as surviving it when the avatar is alive, like a
        // natural end.
        if (activeWeather != null)
        {
            activeWeather.StopWeather();

            if (CharHelper.GetAvatarAlive())
            {
                MissionEventFactory.DispatchWeatherEvent("survivedWeather");
            }

            activeWeather = null;
        }

        activeWeather = weather;
        activeWeather.StartWeather(this, level);

        MissionEventFactory.DispatchWeatherEvent("startedWeather");
    }

    public void AddWeatherGameObject(GameObject weatherGameObject)
    {
        weatherObjects.Add(weatherGameObject);
    }

    public void DestroyWeatherGameObject(GameObject weatherGameObject)
    {
        weatherObjects.Remove(weatherGameObject);
        Destroy(weatherGameObject);
    }

    public void Reset()
    {
        if (activeWeather != null)
        {
            activeWeather.StopWeather();
            activeWeather = null;

            if (!TrackManager.Instance.InsidePortal && !TrackManager.Instance.TutorialActive)
            {
                LightingManager.Instance.Reset();
            }
        }

        for (int i = 0; i < weathers.Length; ++i)
        {
            weathers[i].Reset();
        }

        // Walks backward because DestroyWeatherGameObject removes each entry from this list.
        for (int i = weatherObjects.Count - 1; i >= 0; --i)
        {
            DestroyWeatherGameObject(weatherObjects[i]);
        }

        // A fresh gap makes the next run wait between min and max seconds before its first random
        // weather.
        nextWeatherTime = Random.Range(minTimeBetweenWeathers, maxTimeBetweenWeathers);
    }

    public Weather GetWeather(WeatherType weatherType)
    {
        for (int i = 0; i < weathers.Length; ++i)
        {
            if (weathers[i].weatherType == weatherType)
            {
                return weathers[i];
            }
        }

        return null;
    }
}
