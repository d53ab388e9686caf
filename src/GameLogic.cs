/*
 * Runs each game session: it resets every gameplay manager for a run, keeps two clocks, and sends
 * the end of a run, resurrection and pausing to the right screens for the current game mode. Play
 * time adds real seconds each rendered frame in Update, and race time adds fixed steps in
 * FixedUpdate. Both clocks skip time while PauseManager reports a pause, and race time also stops
 * on its own flag. The clocks are static fields, so the static accessors read them without an
 * instance. Start runs first: it marks the logic started and performs the first Reset, which
 * counts as a new game.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logic of game
/// </summary>
public class GameLogic : MonoBehaviorSingleton<GameLogic>
{
    
    public delegate void OnGameReset();
    /// <summary>
    /// Listeners run near the end of Reset(bool), after every manager has been reset but before the
    /// clocks are zeroed for the last time. The field is null when nobody has subscribed, and Reset
    /// checks for that.
    /// </summary>
    public OnGameReset OnResetEvent;
    
    /// <summary>
    /// Unpaused real seconds since the last reset, built from differences of realtimeSinceStartup,
    /// so Time.timeScale does not affect it.
    /// </summary>
    private static float playTime;
    /// <summary>
    /// Set by PauseRaceTime and cleared by ResumeRaceTime and ResetRaceTime.
    /// </summary>
    private static bool raceTimePaused;
    /// <summary>
    /// Seconds summed over fixed steps in which neither the global pause nor the race pause was
    /// set.
    /// </summary>
    private static float raceTime;
    /// <summary>
    /// The most recent death scores, oldest first, capped at ten entries by RegisterDeathScore.
    /// </summary>
    private List<int> deathScores =  new List<int>();
    /// <summary>
    /// Per-instance flag, so the mob description screen opens only on the first mob-mode reset of
    /// this component.
    /// </summary>
    private bool mobDescriptionShown;

    /// <summary>
    /// Return the playTime
    /// </summary>
    public static float PlayTime
    {
        get { return GameLogic.playTime; }
    }

    /// <summary>
    /// Return the race time
    /// </summary>
    public static float RaceTime
    {
        get { return GameLogic.raceTime; }
    }

    /// <summary>
    /// Returns if race time is paused
    /// </summary>
    public static bool RaceTimePaused
    {
        get { return GameLogic.raceTimePaused; }
    }

    /// <summary>
    /// Returns if race time has started
    /// </summary>
    public static bool Started
    {
        get { return GameLogic.started; }
    }

    /// <summary>
    /// Real time of the previous play-time sample. It is reset together with playTime, so the first
    /// tick after a reset is measured from the reset.
    /// </summary>
    private static float lastPlayTimer = 0;
    /// <summary>
    /// Set only in Start, so Started reads false until this component has started.
    /// </summary>
    private static bool started = false;

    private void Start()
    {
        GameLogic.started = true;
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The parameterless Reset passes newGame as true, so starting this component counts one
        // play.
        this.Reset();
    }

    /// <summary>
    /// Resets all the system for a new game
    /// </summary>
    public void Reset()
    {
        bool newGame = true;
        this.Reset(newGame);
    }

    /// <summary>
    /// Resets all the system for a new game
    /// </summary>
    /// <param name="newGame">if new game, is a fresh start</param>
    public void Reset(bool newGame)
    {
        // Sync is switched off before any manager is reset, and only when IsAvailable reports the
        // sync manager.
        if (GD_SyncManager.IsAvailable())
        {
            GD_SyncManager.Instance.SetEnable(false);
        }

        // The first zeroing of the clocks. They are zeroed again at the end of Reset, so the time
        // spent inside this method is never counted.
        ResetPlayTime();
        ResetRaceTime();

        MonoBehaviorSingleton<LightningPool>.Instance.Reset();
        MonoBehaviorSingleton<FlashFX>.Instance.Reset();
        MonoBehaviorSingleton<LightingManager>.Instance.Reset();
        MonoBehaviorSingleton<FogShaderManager>.Instance.ResetFogSettings();
        MonoBehaviorSingleton<ParticleSystemManager>.Instance.Reset();

		// reload vehicles if the accessories files have been changed
		bool accessoriesChanged = MonoBehaviorSingleton<AccessoryManager>.Instance.IsDirty();
		// Only when accessory files changed are the vehicles reloaded and the character materials,
		// helper and avatar head rebuilt.
		if (accessoriesChanged)
		{
			MonoBehaviorSingleton<VehicleFactory>.Instance.ReloadVehicles();
			
			MonoBehaviorSingleton<LightingManager>.Instance.ClearCharacterMaterials();
			MonoBehaviorSingleton<CharHelper>.Instance.Rebuild();
			MonoBehaviorSingletonGUI3D<AvatarHeadGUI>.Instance.Rebuild();
		}
		
        MonoBehaviorSingleton<DifficultyParameters>.Instance.Reset();
        MonoBehaviorSingleton<NpcManager>.Instance.Reset();
        MonoBehaviorSingleton<ReaperManager>.Instance.Reset();
        MonoBehaviorSingleton<WeatherManager>.Instance.Reset();
        MonoBehaviorSingleton<PowerUpManager>.Instance.Reset();
        MonoBehaviorSingleton<CameraWeatherEffects>.Instance.Reset();
        MonoBehaviorSingleton<MissionsManager>.Instance.SessionStarted();
        MonoBehaviorSingleton<MobMissionManager>.Instance.SessionStarted();
        MonoBehaviorSingleton<VersusManager>.Instance.SessionStarted();
        MonoBehaviorSingleton<BirdManager>.Instance.Reset();
        MonoBehaviorSingleton<AirThingsSpawnerManager>.Instance.Reset();
        CharHelper.GetAvatar().Reset(true, true);
        MonoBehaviorSingleton<InGameMusicMgr>.Instance.Reset();
        MonoBehaviorSingleton<TrackManager>.Instance.Reset();
        MonoBehaviorSingleton<ItemPlacerManager>.Instance.Reset();
        MonoBehaviorSingleton<DecorationManager>.Instance.Reset();
        MemoryUtils.DoGC();
        // Runs only after the track, item placement and decoration resets and the forced garbage
        // collection.
        MonoBehaviorSingleton<TrackManager>.Instance.SetupPlayerPosition();
        MonoBehaviorSingleton<GhostRecorder>.Instance.Reset();
        MonoBehaviorSingleton<GhostManager>.Instance.Reset();
        MonoBehaviorSingletonGUI3D<LifeLostManager>.Instance.Reset();

        // Undoes the PauseAllFx that EndGame performs when a run ends.
        MonoBehaviorSingleton<SoundManager>.Instance.ResumeAllFx();

        // In mob mode the first reset pauses the game and opens the description screen instead of
        // starting play straight away.
        if (GameModeManager.GetMode() == GameMode.Mob && !mobDescriptionShown)
        {
            mobDescriptionShown = true;
            MonoBehaviorSingleton<PauseManager>.Instance.SetPause(true);
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMobDescription", false);
        }
        MonoBehaviorSingleton<EarlyStartManager>.Instance.Reset();

        MonoBehaviorSingleton<ScreenSplatManager>.Instance.Reset();

        // Unload comes after IsDirty was read and the vehicles and characters were rebuilt from
        // the accessories.
        MonoBehaviorSingleton<AccessoryManager>.Instance.Unload();

        MonoBehaviorSingleton<IntroductionManager>.Instance.Reset();

        MonoBehaviorSingleton<SunCycleManager>.Instance.Reset();

        LevelStartPreferences.ResetLocationChangedFlag();

        MonoBehaviorSingleton<IntroductionManager>.Instance.SetupIntroductionPlacement();

        // Reset(false) resets everything the same way but leaves the plays count unchanged.
        if (newGame)
        {
            ConfigParams.Instance.IncrementPlaysCount();
        }

        if (OnResetEvent != null)
            OnResetEvent.Invoke();

        // Zeroing the clocks again sets lastPlayTimer to now, so the next tick excludes the time
        // this method took. It also clears any race pause set by a manager or listener during the
        // reset.
        ResetPlayTime();
        ResetRaceTime();

        // Versus runs start with race time held at zero until ResumeRaceTime is called.
        if (GameModeManager.IsAnyVersusMode())
        {
            PauseRaceTime();
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        // Play time follows rendered frames, while race time follows the fixed physics step in
        // FixedUpdate.
        UpdatePlayTime();
    }

    /// <summary>
    /// Updates the physics engine related things
    /// </summary>
    public void FixedUpdate()
    {
        UpdateRaceTime();
    }

    /// <summary>
    /// Resets the play time mechanism
    /// </summary>
    private static void ResetPlayTime()
    {
        GameLogic.playTime = 0.0f;
        GameLogic.lastPlayTimer = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Count the time, avoid it to be counted when game is paused
    /// </summary>
    private static void UpdatePlayTime()
    {
        // The tick is taken and lastPlayTimer moved before the pause check, so paused time is
        // dropped. For example, if the game is paused from 10.00 to 15.00 and the next frame comes
        // at 15.02, only 0.02 is added.
        float tick = Time.realtimeSinceStartup - GameLogic.lastPlayTimer;
        GameLogic.lastPlayTimer = Time.realtimeSinceStartup;
        if (PauseManager.Pause)
        {
            return;
        }
        GameLogic.playTime += tick;
    }

    /// <summary>
    /// Resets the race time mechanism
    /// </summary>
    private static void ResetRaceTime()
    {
        GameLogic.raceTime = 0.0f;
        GameLogic.raceTimePaused = false;
    }

    /// <summary>
    /// Pauses the race time. Sets its flag.
    /// </summary>
    public static void PauseRaceTime()
    {
        GameLogic.raceTimePaused = true;
    }

    /// <summary>
    /// Resumes the race time. Unsets its flag.
    /// </summary>
    public static void ResumeRaceTime()
    {
        GameLogic.raceTimePaused = false;
    }

    /// <summary>
    /// Counts the race time, doesn't counting when it's paused.
    /// </summary>
    private static void UpdateRaceTime()
    {
        if (PauseManager.Pause || GameLogic.raceTimePaused)
        {
            return;
        }
        // Inside FixedUpdate, Time.deltaTime gives the fixed timestep. At 0.02 per step, 50
        // unpaused steps add 1.0 second.
        GameLogic.raceTime += Time.deltaTime;
    }

    /// <summary>
    /// Fires up the early start
    /// </summary>
    public void EarlyStart()
    {
        // Grants a warp whose duration and speed come from the avatar's attributes.
        CharHelper.GetAvatarFlags().WarpHit(CharHelper.GetAvatar().attributes.EarlyStartDuration,
                                                                  CharHelper.GetAvatar().attributes.EarlyStartSpeed, true);
    }

    /// <summary>
    /// Resurrects the current player
    /// </summary>
    public void Resurrect()
    {
        // The mission event is sent before the player is restored.
        MissionEventFactory.DispatchMissionEvent("resurrectused", 1);
        PlayerAvatar playerAvatar = CharHelper.GetAvatar();

        PlayerInventory playerInventory = playerAvatar.inventory as PlayerInventory;
        // The player's lives are refilled to the maximum the inventory reports.
        playerInventory.lives = playerAvatar.inventory.GetMaxLives();

        playerAvatar.flags.resurrected = true;
        MonoBehaviorSingleton<PauseManager>.Instance.SetPause(false);
        MonoBehaviorSingleton<SoundManager>.Instance.ResumeAllFx();

        // Unpausing and resuming sound happen before the switch to respawning and the return to
        // the HUD.
        playerAvatar.avatarStateMachine.SwitchTo(ActionCode.RESPAWNING);
        MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.ExecuteTransition("GoHud");

    }

    /// <summary>
    /// Starts the process of ending the game and calculating the rewards, etc
    /// </summary>
    public void EndGame()
    {
        // Sound effects stay paused until Reset or Resurrect resumes them.
        MonoBehaviorSingleton<SoundManager>.Instance.PauseAllFx();

        switch (GameModeManager.GetMode())
        {
            case GameMode.Mob:
                // Only mob mode credits the run's coins and bucks here. The default branch leaves
                // that to EndGameNoResurrect.
                PlayerAccount.GameData.PlayerSoftCash += CharHelper.GetAvatarFlags().collectedCoins;
                PlayerAccount.GameData.PlayerHardCash += CharHelper.GetAvatarFlags().collectedBucks;

                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMobResult", true);
                break;
            case GameMode.VersusSinglePlayer:
                // In single-player versus, a run counts as a result if the avatar is still alive
                // or the match was won. Otherwise the try-again screen opens.
                if (CharHelper.GetAvatarAlive() || MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusWon)
                {
                    MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoVersusResult", true);
                }
                else
                {
                    MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoVersusTryAgain", true);
                }
                break;
            case GameMode.VersusMultiplayerSendMatch:
                // The match is offered for sending only when it was won.
                if (MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusWon)
                {
                    MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoVersusMultiplayerSendMatch", true);
                }
                else
                {
                    MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoVersusTryAgain", true);
                }
                break;
            case GameMode.VersusMultiplayerReplyMatch:
                if (MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusWon)
                {
                    MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoVersusResult", true);
                }
                else
                {
                    MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoVersusTryAgain", true);
                }
                break;
            default:
                // Normal and any other mode go to the resurrect screen, not straight to results.
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoResurrect", true);
                break;
        }

        // The deaths count rises on every EndGame, whatever the mode.
        ConfigParams.Instance.IncrementDeathsCount();

        if(MissionsManager.IsAvailable())
        {
            MissionsManager.Instance.SaveMissionsStateToGameData();
        }
    }

    /// <summary>
    /// Starts the process of ending the game without the option of
    /// resurrecting and calculating the rewards, etc
    /// </summary>
    public void EndGameNoResurrect()
    {
        // Coins and bucks are credited only when the game data singleton exists. The screen choice
        // and score save below run either way.
        if (GameDataBase<GameData>.Instance != null)
        {
            AvatarFlags flags = CharHelper.GetAvatarFlags();

            GameDataBase<GameData>.Instance.PlayerSoftCash += flags.collectedCoins;
            GameDataBase<GameData>.Instance.PlayerHardCash += flags.collectedBucks;
        }

        // Any collected mystery box, even one, routes to the mystery box screen instead of the
        // result screen.
        if (CharHelper.GetAvatarFlags().collectedMysteryBoxes > 0)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdInGame>(SndIdInGame.SND_PICKUP_MYSTERY_BOX);
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMysteryBox", true);
        }
        else
        {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoResult", true);
        }

        CharHelper.GetAvatar().score.SaveScore();
    }


    /// <summary>
    /// Called when game is closed for any reason
    /// </summary>
    public void OnDisable()
    {
        // Game data is saved whenever this component is disabled, if the game data singleton
        // exists.
        if (GameDataBase<GameData>.Instance != null)
        {
            GameDataBase<GameData>.Instance.Save();
        }
    }

    /// <summary>
    /// Losing focus and the application being paused both go through TryToPause, so the same
    /// conditions apply to both.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            this.TryToPause();
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            this.TryToPause();
        }
    }

    /// <summary>
    /// Pauses only mid-run on the HUD: not already paused, avatar alive, no tutorial or
    /// introduction running, and no popup open. Returns whether it paused.
    /// </summary>
    private bool TryToPause()
    {
        if (!PauseManager.Pause && 
            CharHelper.GetAvatarAlive() &&
            !TrackManager.Instance.TutorialActive &&
            !IntroductionManager.Instance.IsIntroductionActive() &&
            MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.ActiveGUI == "Hud" &&
            GUI3DPopupManager.Instance.CurrentPopup == null)
        {
            Pause();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Activates the pause mechanism
    /// </summary>
    public void Pause()
    {
        // A dead avatar is never paused, so the end-of-run screens are not covered by a pause
        // menu.
        if (!CharHelper.GetAvatarAlive())
        {
            return;
        }
        MonoBehaviorSingleton<PauseManager>.Instance.SetPause(true);

        // All three versus modes share one in-game menu. Mob mode has its own, and every other
        // mode uses the default menu.
        switch (GameModeManager.GetMode())
        {
            case GameMode.Mob:
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMobInGameMenu", false);
                break;
            case GameMode.VersusSinglePlayer:
            case GameMode.VersusMultiplayerSendMatch:
            case GameMode.VersusMultiplayerReplyMatch:
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoVersusInGameMenu", false);
                break;
            default:
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoInGameMenu", false);
                break;
        }
    }

    public void RegisterDeathScore(int score)
    {
        deathScores.Add(score);
        // Keeps only the latest ten scores. For example, the eleventh score makes the count 11, so
        // index 0, the oldest score, is removed and the count returns to 10.
        if (deathScores.Count > 10)
        {
            deathScores.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by a caller alter the kept history.
    /// </summary>
    public List<int> GetDeathScores()
    {
        return deathScores;
    }
}
