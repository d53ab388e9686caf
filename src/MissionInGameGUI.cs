/*
 * Pops up missions one at a time as they progress or complete during play. MissionsManager events
 * add missions to a queue. Whenever the transition is hidden, the oldest queued mission is shown
 * and the intro starts; while it is up, the base Update tracks its progress.
 */
using UnityEngine;
using System.Collections.Generic;
using Metagame;

public class MissionInGameGUI : MissionGUI
{

  public GUI3DTransition transition;

  private List<Mission> missionsQueue = new List<Mission>();

  public override void Awake()
  {
    base.Awake();

    MonoBehaviorSingleton<MissionsManager>.Instance.OnMissionProgress += OnMissionProgress;
    MonoBehaviorSingleton<MissionsManager>.Instance.OnMissionCompleted += OnMissionCompleted;
  }

  public override void OnDestroy()
  {
    if (MonoBehaviorSingleton<MissionsManager>.IsAvailable())
    {
      MonoBehaviorSingleton<MissionsManager>.Instance.OnMissionProgress -= OnMissionProgress;
      MonoBehaviorSingleton<MissionsManager>.Instance.OnMissionCompleted -= OnMissionCompleted;
    }
    base.OnDestroy();
  }

  private void OnMissionProgress(Mission mission)
  {
    EnqueueMission(mission);
  }

  /// <summary>
  /// Skipped completions are not queued, so they never pop up.
  /// </summary>
  private void OnMissionCompleted(Mission mission, bool isSkip)
  {
    if (!isSkip)
    {
      EnqueueMission(mission);
    }
  }

  /// <summary>
  /// A mission that is already queued moves to the back instead of appearing twice. For example,
  /// queuing A, B and then A again gives B, A.
  /// </summary>
  private void EnqueueMission(Mission mission)
  {
    if (missionsQueue.Contains(mission))
    {
      missionsQueue.Remove(mission);
    }
    missionsQueue.Add(mission);
  }

  private void ShowNextMissionInQueue()
  {
    if(missionsQueue.Count > 0)
    {
      Mission nextMission = missionsQueue[0];
      missionsQueue.RemoveAt(0);
      UpdateMission(nextMission);
      Show();
    }
  }

  public override void Update()
  {
    // A new mission is taken only once the transition is back in Hide, so each shown mission stays
    // up until its transition returns there.
    if(transition.CurrentState != GUI3DTransition.States.Hide)
    {
      base.Update();
    }
    else
    {
      ShowNextMissionInQueue();
    }
  }

  private void Show()
  {
    transition.StartIntroTransition();
  }

  public bool IsShowing()
  {
    return transition.CurrentState != GUI3DTransition.States.Hide;
  }
}
