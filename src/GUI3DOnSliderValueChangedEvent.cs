/*
 * Raised by a GUI3DSlider when dragging or setting it changes its value.
 */
using UnityEngine;

public class GUI3DOnSliderValueChangedEvent
{
	public GUI3DSlider Target;
	/// <summary>
	/// The new value, from 0 to 100.
	/// </summary>
	public int Value;
}
