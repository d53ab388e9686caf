/*
 * When the button is released, opens the TaggedMission popup for the active mission at index
 * MissionId, but only if that mission has a tag.
 */
using UnityEngine;
using Metagame;

public class MissionTagButton : MonoBehaviour
{
  public int MissionId;

  private GUI3DButton button;

  private void OnEnable()
  {
    // The button is fetched lazily, so whichever of OnEnable or OnDisable runs first finds it.
    if (button == null)
    {
      button = GetComponent<GUI3DButton>();
    }
    button.ReleaseEvent += OnRelease;
  }

  private void OnDisable()
  {
    if (button == null)
    {
      button = GetComponent<GUI3DButton>();
    }
    button.ReleaseEvent -= OnRelease;
  }

  private void OnRelease(GUI3DOnReleaseEvent evt)
  {
    Mission tagMission = MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMission(MissionId);
    if (tagMission != null && tagMission.HasTag())
    {
      GUI3DPopupManager.Instance.ShowPopup("TaggedMission", tagMission);
    }
  }
}
