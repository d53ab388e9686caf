/*
 * Keeps one number, Distance, the gap between the runner and the chasing figure, and updates it on
 * every physics step from what the runner is doing. Sprinting or riding a vehicle widens the gap,
 * running narrows it slowly, standing still narrows it fast, and each new wall hit removes a fixed
 * share. When the gap falls to VisibleDistance, the single figure created in Initialize is shown,
 * and it is hidden once the gap grows past that value. Reset loads the difficulty speed multiplier
 * and wall-hit count, which stay zero until it runs. A one-time popup pauses the game the first
 * time the figure gets close.
 */
using UnityEngine;

public class ReaperManager : MonoBehaviorSingleton<ReaperManager>
{
  /// <summary>
  /// Speeds are in distance units per second and are subtracted from Distance, so the negative
  /// sprint and vehicle values widen the gap. Example: sprinting for 0.5 s adds 1 unit.
  /// </summary>
  public float Speed = 1f;
  public float SpeedWhilePlayerStill = 12f;
  public float SpeedWhilePlayerSprint = -2f;
  public float SpeedWhilePlayerUsingVehicle = -1f;
  public float SpeedWhileReaperVisible = 1f;
  public float MaxDistance = 90f;
  public float MinDistance = 0.2f;
  public float VisibleDistance = 5f;
  /// <summary>
  /// Once the figure has been shown and hidden again, a gap larger than this snaps back to the full
  /// difficulty cap.
  /// </summary>
  public float ResetAfterVisibileDistance = 6f;

  public float ReaperPopupVisibleDistance = 6f;

  /// <summary>
  /// Versus modes use MaxDistance unchanged, and a zero multiplier also falls back to it. Example:
  /// 90 with a multiplier of 0.5 gives 45.
  /// </summary>
  public float MaxDistanceWithDifficulty
  {
    get 
    {
      float result;
      if (GameModeManager.IsAnyVersusMode())
      {
        result = MaxDistance;
      }
      else
      {
        result = MaxDistance * DifficultyParameters.Instance.GetDifficultyByDistance ().maxReaperDistanceMultiplier;
        if (result == 0)
        {
          result = MaxDistance;
        }
      }

      return result;
    }
  }

  /// <summary>
  /// The current gap in world units, clamped to MinDistance..MaxDistanceWithDifficulty. Reaper
  /// reads it on every step to place itself.
  /// </summary>
  public float Distance;
  public GameObject ReaperPrefab;

  private PlayerAvatar player;
  private Reaper reaper;
  private bool reaperIsVisible;
  private bool reaperDisabled;
  /// <summary>
  /// Set when the figure hides after having been seen, which enables the snap back to the full cap.
  /// </summary>
  private bool reaperWasVisible;

  private bool reaperPopupShown;

  private float reaperSpeedMultiplier;
  private int maxPlayerHitWalls;
  /// <summary>
  /// Edge flag, so a wall collision that lasts many steps is counted only once.
  /// </summary>
  private bool playerWasHittingWall;

  protected override void Initialize()
  {
    Distance = MaxDistance;
    player = CharHelper.GetAvatar();

    // The single figure is created once and hidden at once; Show and Hide reuse it from then on.
    reaper = ((GameObject) Instantiate(ReaperPrefab,Vector3.zero,Quaternion.identity)).GetComponent<Reaper>();
    reaper.Hide();
  }

  public void Reset()
  {
    Distance = MaxDistanceWithDifficulty;
    reaper.Hide();

    reaperIsVisible = false;
    reaperWasVisible = false;
    playerWasHittingWall = false;
	
    reaperSpeedMultiplier = DifficultyParameters.Instance.GetParametersByDifficulty().reaperSpeedMultiplier;
    maxPlayerHitWalls = DifficultyParameters.Instance.GetParametersByDifficulty().reaperMaxPlayerHitWalls;
  }

  public float DistancePercent
  {
    // Measured against the plain MaxDistance: a Distance of 45 with MaxDistance 90 gives 50.
    get { return Distance / MaxDistance * 100; }
  }

  public bool IsReaperVisible
  {
    get { return reaperIsVisible; }
  }

  public bool IsReaperClose
  {
    get { return DistancePercent<50; }
  }

  public void FixedUpdate()
  {
    if(PauseManager.Pause || GameLogic.RaceTimePaused)
    {
      return;
    }

    if(reaperDisabled)
    {
      return;
    }

    if(IntroductionManager.Instance.IsIntroductionActive())
      return;

    if(TrackManager.Instance.TutorialActive)
      return;

    if (!GameModeManager.AllowReaper ())
    {
      return;
    }

    if(!player)
      return;

    // While the runner is dead the gap stops changing; if the partial close-distance flag is
    // positive, the close-distance event is dispatched first.
    if(!player.Alive)
    {
      if(player.flags.reaperCloseDistancePartial > 0)
      {
        player.DispatchReaperCloseDistanceEvent();
        player.flags.reaperCloseDistance = 0;
        player.flags.reaperCloseDistancePartial = 0;
      }

      return;
    }

    ActionCode playerState = player.avatarStateMachine.GetCurrentState();

  	// In these runner states the gap does not change and visibility is not checked again.
  	if(playerState == ActionCode.SAFETY_SPRING
          || playerState == ActionCode.WARP
          || playerState == ActionCode.PORTAL_ENTER
          || playerState == ActionCode.PORTAL_EXIT
          || playerState == ActionCode.RESPAWNING
          || playerState == ActionCode.GRINDING
          || playerState == ActionCode.GRINDING_JUMPING
          || playerState == ActionCode.MOB_FINISHED)
    return;

    UpdateReaperDistance(playerState);
    UpdateReaperVisibility();
  }

  private void UpdateReaperDistance(ActionCode playerState)
  { 
    float playerSpeed = player.physics.GetSpeedXZ();
    // Sprinting counts only above the average speed minus 1, so a sprint flag while the runner is
    // slowed does not push the figure back.
    bool playerIsSprinting = player.Sprinting && playerSpeed > player.physics.GetAverageSpeed() - 1;

    bool playerIsUsingVehicle = false;
    bool playerIsJumping = playerState == ActionCode.JUMPING 
      || playerState == ActionCode.DOUBLE_JUMPING;
    bool playerIsHittingWall = playerState == ActionCode.HIT_WALL;

    // A jetpack counts only while in the jetpack state, a snowmobile only when faster than
    // average, and vehicle types not listed never count.
    switch(player.ActiveVehicleType)
    {
    case VehicleType.Jetpack:
      playerIsUsingVehicle = playerState == ActionCode.USING_JETPACK;
      break;
	case VehicleType.Snowball:
	case VehicleType.Bird:
      playerIsUsingVehicle = true;
      break;
      case VehicleType.Snowmobile:
      playerIsUsingVehicle = playerSpeed>player.physics.GetAverageSpeed();
      break;
    }

    // While the figure is visible, the gap moves at SpeedWhileReaperVisible in either direction
    // and does not change during a jump.
    if(reaperIsVisible)
    {
      if(!playerIsJumping)
      {
        if(playerIsSprinting || playerIsUsingVehicle)
        {
          Distance += SpeedWhileReaperVisible * Time.deltaTime;
        }
        else
        {
          Distance -= SpeedWhileReaperVisible * Time.deltaTime;
        }
      }
    }
    else
    {
      // Each new wall hit removes MaxDistanceWithDifficulty / maxPlayerHitWalls, with
      // VisibleDistance as the floor. Example: with a cap of 90 and 3 hits, the gap goes 90, 60,
      // 30, then 5, and the visibility check that follows shows the figure.
      if(playerIsHittingWall && maxPlayerHitWalls > 0)
      {
        if(!playerWasHittingWall)
        {
          playerWasHittingWall = true;
          Distance -= MaxDistanceWithDifficulty / maxPlayerHitWalls;

          if(Distance<VisibleDistance)
          {
            Distance = VisibleDistance;
          }
        }
      }
      else if(!playerIsHittingWall && playerWasHittingWall)
      {
        playerWasHittingWall = false;
      }
      else if(playerIsSprinting)
      {
        Distance -= SpeedWhilePlayerSprint * Time.deltaTime;
      }
      else if(playerIsUsingVehicle)
      {
        Distance -= SpeedWhilePlayerUsingVehicle * Time.deltaTime;
      }
      else if(playerSpeed > player.physics.GetMinSpeed() + 1)
      {
        Distance -= Speed * reaperSpeedMultiplier *  Time.deltaTime;
      }
      else
      {
        Distance -= SpeedWhilePlayerStill * Time.deltaTime;
      }
    }

    if(Distance > MaxDistanceWithDifficulty)
    {
      Distance = MaxDistanceWithDifficulty;
    }
    else if(Distance < MinDistance)
    {
      Distance = MinDistance;
    }

    // After the figure has escaped, the gap snaps to the full cap instead of having to grow back
    // slowly.
    if(!reaperIsVisible && reaperWasVisible && Distance > ResetAfterVisibileDistance)
    {
      reaperWasVisible = false;
      Distance = MaxDistanceWithDifficulty;
    }

    // The popup check runs only while the gap is under ReaperPopupVisibleDistance.
    if (Distance < ReaperPopupVisibleDistance && ShouldShowGrimmyRushPopup())
    {
      ShowGrimmyRushPopup();
    }
  }

  private void UpdateReaperVisibility()
  {
    if(reaperIsVisible)
    {
      // Hiding also dispatches the close-distance event and clears both close-distance flags.
      if(Distance > VisibleDistance)
      {
        reaper.Hide();
        reaperIsVisible = false;
        reaperWasVisible = true;

        player.DispatchReaperCloseDistanceEvent();
        player.flags.reaperCloseDistance = 0;
        player.flags.reaperCloseDistancePartial = 0;
      }
    }
    else
    {
      // Both directions use the same threshold: the figure is shown at or below VisibleDistance
      // and hidden above it.
      if(Distance <= VisibleDistance)
      {
        reaperIsVisible = true;
        reaper.Show();
        ButtonUsageReminderGUI.Instance.ShowSprintReminder();
        player.flags.reaperCloseDistance = 0;
        player.flags.reaperCloseDistancePartial = 0;
      }
    }
  }

  public void ReaperMisses()
  {
    // Example: a cap of 90 gives 60. The next visibility check then marks the figure hidden, and
    // because 60 is greater than ResetAfterVisibileDistance, the following distance update
    // restores the full cap.
    Distance = MaxDistanceWithDifficulty * 2/3;
    reaper.Hide();
  }

  /// <summary>
  /// Returns true only when the popup has not been shown in this session and the saved config flag
  /// is not set.
  /// </summary>
  private bool ShouldShowGrimmyRushPopup()
  {
    if (reaperPopupShown)
    {
      return false;
    }

    if (!ConfigParams.Instance.grimmyShowAtLeastOnce)
    {
      return true;
    }


    return false;
  }

  private void ShowGrimmyRushPopup()
  {
    reaperPopupShown = true;

    ConfigParams.Instance.SetGrimmyShowAtLeastOnce();

    // The game is paused before the popup opens; the close callback hides EarlyStartPopUp and
    // resumes with a countdown.
    PauseManager.Instance.SetPause(true);
    GUI3DPopupManager.Instance.ShowPopup("GrimmyRush", OnGrimmyRushPopupClose);
  }
  
  private void OnGrimmyRushPopupClose(GUI3DPopupManager.PopupResult result)
  {
    EarlyStartPopUp.Instance.Hide();
    PauseManager.Instance.ResumeWithCountDown();
  }

}
