/*
 * Slides its object in from IntroOffset to the position it had at start, and out from there to
 * OutroOffset. Offsets are in the parent's units (reference pixels), relative to the rest
 * position, and the movement eases out as it arrives.
 */
using UnityEngine;

public class GUI3DSlideTransition : GUI3DTransition
{
	/// <summary>
	/// Where the intro starts, relative to the rest position; for example (0, -768, 0) comes up
	/// from below a 768 pixel screen.
	/// </summary>
	public Vector3 IntroOffset = new Vector3(0f, -768f, 0f);
	/// <summary>
	/// Where the outro ends, relative to the rest position.
	/// </summary>
	public Vector3 OutroOffset = new Vector3(0f, -768f, 0f);

	protected Vector3 restPosition;
	private bool restKnown;

	protected override void Awake()
	{
		base.Awake();
		KeepRestPosition();
	}

	protected void KeepRestPosition()
	{
		if (!restKnown)
		{
			restKnown = true;
			restPosition = transform.localPosition;
		}
	}

	protected override void OnProgress(float value)
	{
		KeepRestPosition();
		transform.localPosition = restPosition + SlideOffset(value);
	}

	/// <summary>
	/// The offset from the rest position at a progress, on the side of the current direction.
	/// </summary>
	protected Vector3 SlideOffset(float value)
	{
		Vector3 from = introRun ? IntroOffset : OutroOffset;
		return from * (1f - Ease(value));
	}

	/// <summary>
	/// Shapes the progress; the plain slide slows down as it nears the rest position.
	/// </summary>
	protected virtual float Ease(float value)
	{
		float inv = 1f - value;
		return 1f - inv * inv;
	}
}
