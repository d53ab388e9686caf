/*
 * How a GUI3D panel and its objects adapt to a screen that differs from the panel's reference
 * size: not at all, by stretching each axis, one axis, or both axes by the average, larger or
 * smaller side ratio. DoNotAdjust is the same value as None.
 */
using UnityEngine;

public enum GUI3DAdjustScale
{
	None = 0,
	DoNotAdjust = None,
	Stretch,
	StretchHorizontal,
	StretchVertical,
	StretchAverageToFitAspect,
	StretchMaxToFitAspect,
	StretchMinToFitAspect,
}
