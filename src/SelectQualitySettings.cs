/*
 * Whenever the active checkbox changes in the GUI3DOption on the same object, the quality level
 * stored on that checkbox's QualitySettingCheckbox is applied. The main menu player is then told,
 * if one exists. The handler is attached only between OnEnable and OnDisable.
 */
using UnityEngine;

/// <summary>
/// Place on a GUI3DOption whose checkboxes carry a QualitySettingCheckbox component.
/// When the selected checkbox changes, the Quality Manager's settings are updated
/// to match its QualitySettingCheckbox.
/// </summary>
public class SelectQualitySettings : MonoBehaviour
{
    private GUI3DOption options;

    private void OnEnable()
    {
        if (options == null)
        {
            options = GetComponent<GUI3DOption>();
        }

        // Removing the handler in OnDisable works with a new delegate, because delegates for the
        // same method on the same object count as equal.
        options.OptionChangedEvent += new GUI3DOption.OnOptionChangedEvent(OnOptionChanged);
    }

    private void OnDisable()
    {
        if(options == null)
        {
            options = GetComponent<GUI3DOption>();
        }
        options.OptionChangedEvent -= new GUI3DOption.OnOptionChangedEvent(OnOptionChanged);
    }

    private void OnOptionChanged(GUI3DOnOptionChangedEvent evt)
    {
        // Every checkbox in the option is expected to carry a QualitySettingCheckbox.
        QualitySettingCheckbox setting = evt.ActiveCheckbox.GetComponent<QualitySettingCheckbox>();
        ConfigParams.Quality qualitySetting = setting.QualitySetting;
        ConfigParams.Instance.SetQualitySettings(qualitySetting);

        // The player is notified only when the singleton is available.
        if (MonoBehaviorSingleton<MainMenuPlayer>.IsAvailable())
        {
            MonoBehaviorSingleton<MainMenuPlayer>.Instance.OnQualityChanged();
        }
    }
}
