/*
 * Binds a slider to the sound-effects volume in percent: FxVolume 0.6 shows as 60 on enable, and
 * moving the slider to 25 sets FxVolume to 0.25. The handler is attached only while enabled.
 */
using UnityEngine;

public class FXVolume : MonoBehaviour
{
	GUI3DSlider slider;
    void OnEnable()
    {
		if(slider == null)
		{
			slider = GetComponent<GUI3DSlider>();
		}
		slider.Progress = (int)(SoundManager.Instance.FxVolume * 100);
		slider.SliderValueChangedEvent += new GUI3DSlider.OnSliderValueChangedEvent(OnSliderChange);
    }

    void OnDisable()
    {
        if (slider == null)
        {
            slider = GetComponent<GUI3DSlider>();
        }
        slider.SliderValueChangedEvent -= new GUI3DSlider.OnSliderValueChangedEvent(OnSliderChange);
    }

    void OnSliderChange(GUI3DOnSliderValueChangedEvent evt)
    {
        SoundManager.Instance.FxVolume = (float)evt.Value / 100;
    }
}
