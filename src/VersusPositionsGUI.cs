/*
 * Draws a progress bar for versus races, placing the player and up to three ghosts along it by how
 * far each has travelled over the track. While a versus race is active, Start and Update show the
 * bar and move the markers every frame. Otherwise Start hides the bar and Update does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class VersusPositionsGUI : MonoBehaviour
{
  private GUI3DTransition transition;

  public GUI3DObject player;
  public GUI3DObject ghost1;
  public GUI3DObject ghost2;
  public GUI3DObject ghost3;

  public float halfWidth;

  public void Awake()
  {
    transition = GetComponent<GUI3DTransition>();
  }

  public void Start()
  {
    if (MonoBehaviorSingleton<VersusManager>.Instance.IsVersusActive)
    {
      Show();
      UpdatePositions();
    }
    else
    {
      Hide();
    }
  }

  public void Show()
  {
    transition.StartIntroTransition();
  }

  public void Hide()
  {
    transition.StartOutroTransition();
  }

  public void Update()
  {
    if (MonoBehaviorSingleton<VersusManager>.Instance.IsVersusActive)
    {
      UpdatePositions();
    }
  }

  private void UpdatePositions()
  {
		Show();
    List<GhostAvatar> ghosts = MonoBehaviorSingleton<GhostManager>.Instance.GetGhosts();

    UpdateAvatarPosition(player, CharHelper.GetAvatar());

    // Markers without a matching ghost are hidden, and ghosts beyond the third are not drawn.
    if (ghosts.Count > 0)
    {
      UpdateAvatarPosition(ghost1, ghosts[0]);
    }
    else
    {
      UpdateAvatarPosition(ghost1, null);
    }
    if (ghosts.Count > 1)
    {
      UpdateAvatarPosition(ghost2, ghosts[1]);
    }
    else
    {
      UpdateAvatarPosition(ghost2, null);
    }
    if (ghosts.Count > 2)
    {
      UpdateAvatarPosition(ghost3, ghosts[2]);
    }
    else
    {
      UpdateAvatarPosition(ghost3, null);
    }
  }

  private void UpdateAvatarPosition(GUI3DObject guiObject, Avatar avatar)
  {
    if (avatar)
    {
      guiObject.SetVisible(true);

      float travelled;

      // Ghosts use their recording's absolute distance, and the player uses the absolute path
      // distance under its physics.
      if (avatar is GhostAvatar)
      {
        travelled = (avatar as GhostAvatar).ghostRecordingPlayer.travelledDistanceAbsolute;
      }
      else
      {
        travelled = avatar.physics.lastChunkBelowHitInfo.pathDistanceAbsolute;
      }

      // 100 units are subtracted before scaling. The result is clamped to 0..1 over the track
      // length plus finalPositionOffset.
      travelled -= 100f;

      float percentage = travelled / (MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus.track.length + MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus.track.finalPositionOffset);
      percentage = Mathf.Clamp01(percentage);

      Vector3 localPos = guiObject.transform.localPosition;
      // Maps 0..1 onto -halfWidth..halfWidth. With halfWidth 200 and 0.75, x is 100.
      localPos.x = (percentage - 0.5f) * 2f * halfWidth;
      guiObject.transform.localPosition = localPos;
    }
    else
    {
      guiObject.SetVisible(false);
    }
  }
}
