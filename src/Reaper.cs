/*
 * Moves the chasing figure, drives its animator and sets its approach sound's pitch on every
 * physics step, using a small state machine. ReaperManager owns the gap to the runner. This script
 * only reads that gap through PlayerDistance and places itself that far behind the runner, facing
 * it. The manager calls Show and Hide: Show resets the state, scale and position and starts the
 * looping sound, and Hide fades the sound out. After a swing, TryLuck decides between killing the
 * runner and retreating, and after a retreat the manager takes over again through ReaperMisses.
 */
using UnityEngine;

/// <summary>
/// States follow one approach in order: closing in, waiting within reach, swinging, then retreating
/// after either a miss or a kill.
/// </summary>
public enum ReaperState
{
  NearPlayer,
  NearPlayerWaiting,
  HitPlayer,
  HitPlayerMiss,
  HitPlayerSuccess,
}

public class Reaper: MonoBehaviour
{
  private const float REAPER_CLOSE_SOUND_MIN_PITCH = 1f;
  private const float REAPER_CLOSE_SOUND_MAX_PITCH = 2f;
  private const float REAPER_CLOSE_SOUND_FADE_IN_TIME = 1f;
  private const float REAPER_CLOSE_SOUND_FADE_OUT_TIME = 1f;

  /// <summary>
  /// At or below this gap the figure stops closing in and waits HIT_DELAY seconds before it swings.
  /// </summary>
  private const float REAPER_HIT_DISTANCE = 0.5f;
  private const float HIT_SUCCESS_MOVE_AWAY_TIME = 1f;
  private const float HIT_SUCCESS_SCALE_OUT_TIME = 5f;
  private const float HIT_ANIMATION_DELAY = 0.5f;
  private const float HIT_DELAY = 1.0f;
  public Animator reaperAnimator;
  public ReaperState state;
  /// <summary>
  /// Seconds since the last SwitchState. It is reset there and advanced at the end of FixedUpdate,
  /// so every timed check counts from entry into the current state.
  /// </summary>
  private float stateTime;
  private Transform trans;
  private PlayerAvatar player;
  private Transform playerTransform;
  /// <summary>
  /// Null whenever no approach sound is playing. It is cleared after each fade-out, so FadeOut is
  /// never asked twice of the same channel.
  /// </summary>
  private SoundChannel soundChannelReaperClose;

  protected void Awake()
  {
    trans = transform;
    player = CharHelper.GetAvatar();
    playerTransform = player.trans;
  }

  public float PlayerDistance
  {
    get { return ReaperManager.Instance.Distance; }
  }
  
  public void Show()
  {
    // The guard makes repeated Show calls from the manager do nothing while the figure is already
    // active.
    if(!gameObject.activeSelf)
    {
      // Dispatch Time for mission event
      MissionEventFactory.DispatchMissionEvent("reaperspawn", 0);
      
      gameObject.SetActive(true);
      SwitchState(ReaperState.NearPlayer);
      // The scale has to be restored because the kill retreat shrinks the figure towards 0.01.
      trans.localScale = Vector3.one;

      MoveReaperBehindPlayer();

      soundChannelReaperClose = SoundManager.Instance.PlayFx<SndIdInGame> (SndIdInGame.SND_REAPER_CLOSE);
      if (soundChannelReaperClose != null)
      {
        soundChannelReaperClose.FadeIn (REAPER_CLOSE_SOUND_FADE_IN_TIME);
      }
      // Sets the pitch at once from the current gap, before the first physics step.
      UpdateSound();
    }
  }

  public void Hide()
  {
    if(gameObject.activeSelf)
    {
      gameObject.SetActive(false);

      if (soundChannelReaperClose != null)
      {
        soundChannelReaperClose.FadeOut (REAPER_CLOSE_SOUND_FADE_OUT_TIME);
        soundChannelReaperClose = null;
      }
    }
  }

  public void FixedUpdate()
  {
    if(PauseManager.Pause)
    {
      return;
    }

    if(IntroductionManager.Instance.IsIntroductionActive())
      return;

    if(!player)
      return;

    switch(state)
    {
    case ReaperState.NearPlayer:
      UpdateReaperPositionNearPlayer();

      if(!player.Alive)
      {
        SwitchState(ReaperState.HitPlayerSuccess);
      }
      else if(PlayerDistance <= REAPER_HIT_DISTANCE)
      {
        SwitchState(ReaperState.NearPlayerWaiting);
        SoundManager.Instance.PlayFx<SndIdInGame> (SndIdInGame.SND_REAPER_SWING);
      }
      break;

    // If the runner gets out of reach before 1 s has passed, the state falls back to NearPlayer,
    // and the wait starts from zero on the next approach.
    case ReaperState.NearPlayerWaiting:
      UpdateReaperPositionNearPlayer();

      if(!player.Alive)
      {
        SwitchState(ReaperState.HitPlayerSuccess);
      }
      else if(PlayerDistance > REAPER_HIT_DISTANCE)
      {
        SwitchState(ReaperState.NearPlayer);
      }
      else if(stateTime > HIT_DELAY)
      {
        SwitchState(ReaperState.HitPlayer);
        SoundManager.Instance.PlayFx<SndIdInGame> (SndIdInGame.SND_REAPER_SWING);
      }
      break;

    case ReaperState.HitPlayer:
      UpdateReaperPositionNearPlayer();

      // The strike resolves 0.5 s into the swing: the approach sound fades, then TryLuck chooses
      // between a miss and a kill.
      if(stateTime > HIT_ANIMATION_DELAY)
      {
        if (soundChannelReaperClose != null)
        {
          soundChannelReaperClose.FadeOut (REAPER_CLOSE_SOUND_FADE_OUT_TIME);
          soundChannelReaperClose = null;
        }

        if(player.TryLuck())
        {
          SwitchState(ReaperState.HitPlayerMiss);
        }
        else
        {
          player.Kill(AvatarDeathType.KilledByReaper, 2);
          SwitchState(ReaperState.HitPlayerSuccess);
        }
      }
      break;

    case ReaperState.HitPlayerMiss:
      // On a miss the figure keeps following for 1 s, backs away until 3 s, and after that calls
      // ReaperMisses on every step.
      if(stateTime < HIT_SUCCESS_MOVE_AWAY_TIME)
      {
        UpdateReaperPositionNearPlayer();
      }
      else if(stateTime < HIT_SUCCESS_MOVE_AWAY_TIME * 3)
      {
        MoveReaperAwayPlayer();
      }
      else
      {
        ReaperManager.Instance.ReaperMisses();
      }
      break;

    case ReaperState.HitPlayerSuccess:
      if(stateTime > HIT_SUCCESS_MOVE_AWAY_TIME)
      {

        MoveReaperAwayPlayer();

        // Example: at stateTime 3.5, t = (3.5 - 1) / 5 = 0.5, which gives a scale of about 0.505.
        // Lerp clamps t, so the scale stays at 0.01 from 6 s on.
        trans.localScale = Vector3.one * Mathf.Lerp(1f,0.01f,(stateTime-HIT_SUCCESS_MOVE_AWAY_TIME)/HIT_SUCCESS_SCALE_OUT_TIME);
      }
      break;
    }

    // Inside FixedUpdate, Time.deltaTime returns the fixed step length.
    stateTime += Time.deltaTime;
    UpdateAnimator();
  }
  
  private void UpdateAnimator()
  {
    // "ready" is true only while closing in or waiting and within 1 unit; "strike" is true in all
    // three hit states.
    reaperAnimator.SetBool("ready", (state == ReaperState.NearPlayer || state == ReaperState.NearPlayerWaiting) && PlayerDistance <= 1f);
    reaperAnimator.SetBool("strike", state == ReaperState.HitPlayer || state == ReaperState.HitPlayerMiss || state == ReaperState.HitPlayerSuccess);
  }

  /// <summary>
  /// Backs away along the reverse of the ground waypoint's forward direction at 2 units per second,
  /// turning at up to 180 degrees per second. It does nothing when there is no chunk below the
  /// runner.
  /// </summary>
  private void MoveReaperAwayPlayer()
  {
    if(player.physics.lastChunkBelowHitInfo.chunk != null)
    {
      Vector3 dir = player.physics.lastChunkBelowHitInfo.waypoint.forward;
      trans.position -= dir*2f*Time.deltaTime;
      trans.rotation = MathUtils.RotateTowards(trans.rotation, Quaternion.LookRotation(-dir,Vector3.up),180*Time.deltaTime);
    }
  }

  private void MoveReaperBehindPlayer()
  {
    if(player.physics.lastChunkBelowHitInfo.chunk != null)
    {
      // Puts the figure PlayerDistance units behind the runner along the track direction. LookAt
      // is skipped when the positions coincide, because there is then no direction to look along.
      trans.position = playerTransform.position + -player.physics.lastChunkBelowHitInfo.waypoint.forward * PlayerDistance;
      if(playerTransform.position != trans.position)
      {
        trans.LookAt(playerTransform.position);
      }
    }
    else
    {
      // Without ground information, the runner's own facing direction is used instead.
      trans.position = playerTransform.position + -playerTransform.forward * PlayerDistance;
    }
  }

  private void UpdateReaperPositionNearPlayer()
  {
    Vector3 playerPos = playerTransform.position;
    if( playerPos != trans.position)
    {
      trans.LookAt(playerPos);
    }

    // The figure slides along its horizontal facing by the actual gap minus the required gap.
    // Example: an actual gap of 4 and a required gap of 3 move it 1 unit towards the runner.
    float distance = (trans.position - playerPos).magnitude;
    float requiredDistance = PlayerDistance;

    Vector3 forward = trans.forward;
    forward.y = 0;

    Vector3 position = trans.position + forward * (distance - requiredDistance);
    // The height follows the runner but is kept at least 1 unit above the last ground hit point.
    position.y = playerPos.y;

    if(player.physics.lastChunkBelowHitInfo.chunk != null)
    {
      if(position.y < player.physics.lastChunkBelowHitInfo.hitPoint.y+1)
      {
        position.y = player.physics.lastChunkBelowHitInfo.hitPoint.y+1;
      }
    }

    trans.position = position;

    UpdateSound();
  }

  private void UpdateSound()
  {
    if(soundChannelReaperClose != null)
    {
      // The pitch rises as the gap closes: DistancePercent 100 gives 1, 50 gives 1.5 and 0 gives
      // 2.
      soundChannelReaperClose.Pitch = Mathf.Lerp(REAPER_CLOSE_SOUND_MIN_PITCH, REAPER_CLOSE_SOUND_MAX_PITCH, 1f - ((ReaperManager.Instance.DistancePercent)/100f));
    }
  }

  public void SwitchState(ReaperState newState)
  {
    state = newState;
    stateTime = 0f;
  }
}
