/*
 * Tunable rubber-banding values. The distances select the close, near or far band, and each band's
 * multiplier scales ghost playback speed: by default below 1 when the ghost is ahead and above 1
 * when it is behind.
 */
using UnityEngine;

[System.Serializable]
public class GhostAvatarRubberBandingParameters
{
	public float playingSpeedChangeRate = 0.5f;
	public float nearDistance = 100;
	public float farDistance = 200;
	public float farAheadSpeedMultiplier = 0.5f;
	public float nearAheadSpeedMultiplier = 0.75f;
	public float closeAheadSpeedMultiplier = 0.9f;
	public float closeBehindSpeedMultiplier = 1.1f;
	public float nearBehindSpeedMultiplier = 1.25f;
	public float farBehindSpeedMultiplier = 1.5f;
	public float startupSpeedMultiplier = 1.25f;
	public float startupTime = 5;
}
