/*
 * Pops its object to the front: the intro (state Forward) grows it from StartScale past EndScale
 * by Overshoot and settles on EndScale; the outro shrinks it back to StartScale. EndScale is in
 * reference units; Awake and ForceAdjustScale adapt it to the screen with the panel's
 * AutoAdjustScale.
 */
using UnityEngine;

public class GUI3DPopFrontTransition : GUI3DTransition
{
	public Vector3 StartScale = Vector3.zero;
	public Vector3 EndScale = Vector3.one;
	/// <summary>
	/// How far past EndScale the pop goes, as a share of it.
	/// </summary>
	public float Overshoot = 0.2f;

	private Vector3 adjustedEndScale = Vector3.one;

	protected override void Awake()
	{
		base.Awake();
		ForceAdjustScale();
	}

	/// <summary>
	/// Applies the screen adjustment to the current EndScale, for example after changing it.
	/// </summary>
	public void ForceAdjustScale()
	{
		Vector3 factor = PanelAdjustFactor();
		adjustedEndScale = Vector3.Scale(EndScale, new Vector3(factor.x, factor.y, 1f));
	}

	protected override void OnStartTransition()
	{
		CurrentState = introRun ? States.Forward : States.Outro;
	}

	protected override void OnProgress(float value)
	{
		float eased;
		if (introRun)
		{
			// Rises to 1 + Overshoot at 70% of the way, then settles back on 1.
			if (value < 0.7f)
			{
				float t = value / 0.7f;
				eased = (1f + Overshoot) * t * (2f - t);
			}
			else
			{
				float t = (value - 0.7f) / 0.3f;
				eased = 1f + Overshoot * (1f - t);
			}
		}
		else
		{
			eased = value * value;
		}
		transform.localScale = StartScale + (adjustedEndScale - StartScale) * eased;
	}
}
