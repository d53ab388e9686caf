/*
 * One sample of a recorded rider, relative to the track: the chunk and the waypoint's normalized
 * distance in it, the offset and rotation in chunk space, and what the rider was doing. A value
 * type, so arrays of it are filled field by field.
 */
using UnityEngine;

public struct GhostRecordedPosition
{
	/// <summary>
	/// Seconds since the first sample of the recording.
	/// </summary>
	public float time;

	public int chunkNumber;
	public float trackDistanceNormalized;
	public Vector3 trackPositionOffset;
	public Quaternion localRotation;

	public GhostRecorderAnimationFlags animationFlags;
	public float animationTrackRotation;
	public float animationBrakingDirection;
}
