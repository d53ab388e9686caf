/*
 * One generated cross-section of the track mesh: the outer wall tops, the road edges and the
 * normal, in chunk space.
 */
using UnityEngine;

public struct TrackPoint
{
	public Vector3 left;
	public Vector3 leftSegment;
	public Vector3 rightSegment;
	public Vector3 right;
	public Vector3 middle;
	public Vector3 normal;
	public Vector3 forward;
	public float distance;
}
