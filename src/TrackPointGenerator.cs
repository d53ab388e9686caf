/*
 * Turns a chunk's interpolated waypoints into the cross-sections its meshes are built from.
 */
using UnityEngine;

/// <summary>
/// Copies each waypoint's middle, road edges, wall tops, normal, forward and distance along the
/// chunk into a TrackPoint at the same index; the waypoint's properties compute the edges and tops.
/// A null array gives an empty one.
/// </summary>
public class TrackPointGenerator
{
	public TrackPoint[] GeneratePoints(TrackWaypoint[] waypoints)
	{
		if (waypoints == null)
		{
			return new TrackPoint[0];
		}
		TrackPoint[] points = new TrackPoint[waypoints.Length];
		for (int i = 0; i < waypoints.Length; i++)
		{
			TrackWaypoint w = waypoints[i];
			points[i].left = w.positionLeft;
			points[i].leftSegment = w.positionSegmentLeft;
			points[i].rightSegment = w.positionSegmentRight;
			points[i].right = w.positionRight;
			points[i].middle = w.positionMiddle;
			points[i].normal = w.normal;
			points[i].forward = w.forward;
			points[i].distance = w.trackDistanceAbsolute;
		}
		return points;
	}
}
