/*
 * What a track query found: the chunk, the waypoint (in world space) at the nearest point of its
 * path, the hit point, normal and forward of the road there, and where the asked position lies
 * relative to the path (along it, across it and above it).
 */
using UnityEngine;

public struct TrackChunkHitInfo
{
	public TrackChunk chunk;
	public TrackWaypoint waypoint;

	public Vector3 hitPoint;
	public Vector3 hitNormal;
	public Vector3 hitForward;
	/// <summary>
	/// Distance from the asked position to hitPoint.
	/// </summary>
	public float hitDistance;

	/// <summary>
	/// Metres along the whole track from its start to the waypoint.
	/// </summary>
	public float pathDistanceAbsolute;
	/// <summary>
	/// Signed distance across the road from the middle, positive to the right.
	/// </summary>
	public float pathTangetDistance;
	/// <summary>
	/// Signed height of the asked position above the road plane at the waypoint.
	/// </summary>
	public float pathPlaneDistance;
}
