/*
 * A horizontal slider with a value from 0 to 100. Dragging it moves Thumb along the slider's
 * width and changes Progress by the share of that width the finger moved, raising
 * SliderValueChangedEvent; setting Progress from code only moves the thumb.
 */
using UnityEngine;

public class GUI3DSlider : GUI3DInteractiveObject
{
	public delegate void OnSliderValueChangedEvent(GUI3DOnSliderValueChangedEvent evt);

	public event OnSliderValueChangedEvent SliderValueChangedEvent;

	/// <summary>
	/// The handle moved along the slider; it sits at the left end at 0 and the right end at 100.
	/// </summary>
	public GUI3DObject Thumb;

	private int progress;
	/// <summary>
	/// The dragged value before rounding, so slow drags still add up.
	/// </summary>
	private float dragValue;
	private GUI3DOnSliderValueChangedEvent changedEvent = new GUI3DOnSliderValueChangedEvent();

	protected override void Awake()
	{
		Draggeable = true;
		base.Awake();
		PlaceThumb();
	}

	public int Progress
	{
		get
		{
			return progress;
		}
		set
		{
			progress = Mathf.Clamp(value, 0, 100);
			dragValue = progress;
			PlaceThumb();
		}
	}

	public override void OnDrag(Vector3 relativePosition)
	{
		base.OnDrag(relativePosition);
		float width = GetScreenRect().width;
		if (width <= 0f)
		{
			return;
		}
		dragValue = Mathf.Clamp(dragValue + relativePosition.x / width * 100f, 0f, 100f);
		int value = Mathf.RoundToInt(dragValue);
		if (value != progress)
		{
			progress = value;
			PlaceThumb();
			changedEvent.Target = this;
			changedEvent.Value = progress;
			if (SliderValueChangedEvent != null)
			{
				SliderValueChangedEvent(changedEvent);
			}
		}
	}

	public override void OnRelease()
	{
		isDragging = false;
		dragValue = progress;
		base.OnRelease();
	}

	private void PlaceThumb()
	{
		if (Thumb == null || Thumb == this)
		{
			return;
		}
		Vector3 pos = Thumb.transform.localPosition;
		pos.x = (progress / 100f - 0.5f) * ObjectSize.x;
		Thumb.transform.localPosition = pos;
	}
}
