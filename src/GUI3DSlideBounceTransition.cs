/*
 * A slide that overshoots the rest position by about Bounce of the distance and settles back,
 * so the object seems to bounce into place; the outro leaves the same way in reverse.
 */
using UnityEngine;

public class GUI3DSlideBounceTransition : GUI3DSlideTransition
{
	/// <summary>
	/// Share of the slide distance the object overshoots by.
	/// </summary>
	public float Bounce = 0.1f;

	protected override float Ease(float value)
	{
		// An ease-out-back curve; s = 1.70158 overshoots by 10%, and s scales roughly with Bounce.
		float s = Bounce * 17.0158f;
		float t = value - 1f;
		return t * t * ((s + 1f) * t + s) + 1f;
	}
}
