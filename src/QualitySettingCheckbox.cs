/*
 * Ticks its checkbox when the configured quality level matches the level this box represents, and
 * unticks it otherwise.
 */
using UnityEngine;

public class QualitySettingCheckbox : MonoBehaviour {
    public ConfigParams.Quality QualitySetting;

    private GUI3DCheckbox checkbox;

    /// <summary>
    /// Refreshing in both Awake and OnEnable sets the start state before the box is first shown and
    /// syncs it again each time the object is re-enabled.
    /// </summary>
    private void Awake() {
        Refresh();
    }

    private void OnEnable() {
        Refresh();
    }

    private void Refresh() {
        if(checkbox == null) {
            checkbox = GetComponent<GUI3DCheckbox>();
        }

        if(ConfigParams.Instance.GetQualitySettings() == QualitySetting) {
            checkbox.StartCheckStatus = true;
            checkbox.Checked = true;
        }
        else {
            checkbox.StartCheckStatus = false;
            checkbox.Checked = false;
        }
    }
}
