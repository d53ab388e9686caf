/*
 * Fills the gaps between a chunk's stored waypoints with evenly spaced ones along a Catmull-Rom
 * curve, sets their frames and distances, and looks up the waypoint at a given track distance.
 */
using System.Collections.Generic;
using UnityEngine;

public static class WaypointInterpolator
{
	public const float DEFAULT_STEP = 2f;

	/// <summary>
	/// Evenly spaced waypoints about step metres apart that pass through every control waypoint,
	/// with forward, tangent and both distances filled in.
	/// </summary>
	public static TrackWaypoint[] Interpolate(TrackWaypoint[] controls, float step)
	{
		List<TrackWaypoint> result = new List<TrackWaypoint>();
		if (controls == null || controls.Length == 0)
		{
			return result.ToArray();
		}
		if (controls.Length == 1)
		{
			result.Add(controls[0].Clone());
		}
		for (int i = 0; i + 1 < controls.Length; i++)
		{
			TrackWaypoint p0 = controls[Mathf.Max(0, i - 1)];
			TrackWaypoint p1 = controls[i];
			TrackWaypoint p2 = controls[i + 1];
			TrackWaypoint p3 = controls[Mathf.Min(controls.Length - 1, i + 2)];
			float span = Vector3.Distance(p1.position, p2.position);
			int steps = Mathf.Max(1, Mathf.CeilToInt(span / Mathf.Max(0.1f, step)));
			for (int s = 0; s < steps; s++)
			{
				float t = (float)s / steps;
				TrackWaypoint w = new TrackWaypoint();
				w.position = CatmullRom(p0.position, p1.position, p2.position, p3.position, t);
				w.normal = Vector3.Lerp(p1.normal, p2.normal, t).normalized;
				w.halfWidth = Mathf.Lerp(p1.halfWidth, p2.halfWidth, t);
				w.height = Mathf.Lerp(p1.height, p2.height, t);
				result.Add(w);
			}
		}
		if (controls.Length > 1)
		{
			result.Add(controls[controls.Length - 1].Clone());
		}
		UpdateFramesAndDistances(result);
		return result.ToArray();
	}

	/// <summary>
	/// Forward from neighbours, tangent from forward and normal, and the running distances.
	/// </summary>
	public static void UpdateFramesAndDistances(IList<TrackWaypoint> waypoints)
	{
		int n = waypoints.Count;
		float distance = 0f;
		for (int i = 0; i < n; i++)
		{
			TrackWaypoint w = waypoints[i];
			Vector3 a = waypoints[Mathf.Max(0, i - 1)].position;
			Vector3 b = waypoints[Mathf.Min(n - 1, i + 1)].position;
			w.forward = n > 1 ? (b - a) : Vector3.forward;
			w.UpdateFrame();
			if (i > 0)
			{
				distance += Vector3.Distance(waypoints[i - 1].position, w.position);
			}
			w.trackDistanceAbsolute = distance;
		}
		for (int i = 0; i < n; i++)
		{
			waypoints[i].trackDistanceNormalized = distance > 0f ? waypoints[i].trackDistanceAbsolute / distance : 0f;
		}
	}

	public static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
	}

	/// <summary>
	/// The waypoint at a normalized track distance (0 start, 1 end), blended between the two
	/// waypoints around it. Returns a new object; the array is not changed.
	/// </summary>
	public static TrackWaypoint InterpolateFromTrackDistance(TrackWaypoint[] waypoints, float trackDistanceNormalized)
	{
		if (waypoints == null || waypoints.Length == 0)
		{
			return new TrackWaypoint();
		}
		float total = waypoints[waypoints.Length - 1].trackDistanceAbsolute;
		return InterpolateFromAbsoluteDistance(waypoints, Mathf.Clamp01(trackDistanceNormalized) * total);
	}

	public static TrackWaypoint InterpolateFromAbsoluteDistance(TrackWaypoint[] waypoints, float distance)
	{
		if (waypoints == null || waypoints.Length == 0)
		{
			return new TrackWaypoint();
		}
		int index = FindSegment(waypoints, distance);
		TrackWaypoint a = waypoints[index];
		TrackWaypoint b = waypoints[Mathf.Min(waypoints.Length - 1, index + 1)];
		float span = b.trackDistanceAbsolute - a.trackDistanceAbsolute;
		float t = span > 0.0001f ? Mathf.Clamp01((distance - a.trackDistanceAbsolute) / span) : 0f;
		return Lerp(a, b, t);
	}

	/// <summary>
	/// The index of the last waypoint at or before distance (binary search).
	/// </summary>
	public static int FindSegment(TrackWaypoint[] waypoints, float distance)
	{
		int lo = 0;
		int hi = waypoints.Length - 1;
		while (lo < hi)
		{
			int mid = (lo + hi + 1) / 2;
			if (waypoints[mid].trackDistanceAbsolute <= distance)
			{
				lo = mid;
			}
			else
			{
				hi = mid - 1;
			}
		}
		return lo;
	}

	public static TrackWaypoint Lerp(TrackWaypoint a, TrackWaypoint b, float t)
	{
		TrackWaypoint w = new TrackWaypoint();
		w.position = Vector3.Lerp(a.position, b.position, t);
		w.normal = Vector3.Lerp(a.normal, b.normal, t).normalized;
		w.forward = Vector3.Lerp(a.forward, b.forward, t).normalized;
		w.halfWidth = Mathf.Lerp(a.halfWidth, b.halfWidth, t);
		w.height = Mathf.Lerp(a.height, b.height, t);
		w.trackDistanceAbsolute = Mathf.Lerp(a.trackDistanceAbsolute, b.trackDistanceAbsolute, t);
		w.trackDistanceNormalized = Mathf.Lerp(a.trackDistanceNormalized, b.trackDistanceNormalized, t);
		w.UpdateFrame();
		return w;
	}
}
