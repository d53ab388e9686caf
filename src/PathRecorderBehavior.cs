/*
 * Holds inspector settings for a path recorder: a switch to record from the start, a shown range,
 * and hidden coin spacing and height values.
 */
using UnityEngine;

public class PathRecorderBehavior : MonoBehaviorSingleton<PathRecorderBehavior>
{
	public bool recordFromStart;

	public int showingFrom;
	public int showingTo;

	[HideInInspector]
	public bool showCoins = false;
	[HideInInspector]
	public float distanceBetweenCoins = 10.0f;
	[HideInInspector]
	public float verticalOffset = 1.0f;
}
