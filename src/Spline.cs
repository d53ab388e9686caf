/*
 * A Catmull-Rom curve through a list of points, measured by arc length: rails and the rider's
 * grinding ask it for the point at a distance along the curve.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spline
{
	private const int SAMPLES_PER_SEGMENT = 16;

	private Vector3[] points = new Vector3[0];
	// Arc length at the start of each sampled piece, and the sampled positions.
	private List<float> sampleDistances = new List<float>();
	private List<Vector3> samplePoints = new List<Vector3>();
	private List<int> sampleSegments = new List<int>();

	public float lengthTotal;

	public void Update(List<Transform> nodes)
	{
		Vector3[] positions = new Vector3[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
		{
			positions[i] = nodes[i].localPosition;
		}
		Update(positions);
	}

	/// <summary>
	/// Rebuilds the curve through the given points and measures it.
	/// </summary>
	public void Update(Vector3[] newPoints)
	{
		points = newPoints != null ? (Vector3[])newPoints.Clone() : new Vector3[0];
		sampleDistances.Clear();
		samplePoints.Clear();
		sampleSegments.Clear();
		lengthTotal = 0f;
		if (points.Length == 0)
		{
			return;
		}
		if (points.Length == 1)
		{
			sampleDistances.Add(0f);
			samplePoints.Add(points[0]);
			sampleSegments.Add(0);
			return;
		}
		for (int i = 0; i + 1 < points.Length; i++)
		{
			for (int s = 0; s < SAMPLES_PER_SEGMENT; s++)
			{
				Vector3 p = Evaluate(i, (float)s / SAMPLES_PER_SEGMENT);
				if (samplePoints.Count > 0)
				{
					lengthTotal += Vector3.Distance(samplePoints[samplePoints.Count - 1], p);
				}
				sampleDistances.Add(lengthTotal);
				samplePoints.Add(p);
				sampleSegments.Add(i);
			}
		}
		Vector3 last = points[points.Length - 1];
		lengthTotal += Vector3.Distance(samplePoints[samplePoints.Count - 1], last);
		sampleDistances.Add(lengthTotal);
		samplePoints.Add(last);
		sampleSegments.Add(points.Length - 2);
	}

	private Vector3 Evaluate(int segment, float t)
	{
		Vector3 p0 = points[Mathf.Max(0, segment - 1)];
		Vector3 p1 = points[segment];
		Vector3 p2 = points[Mathf.Min(points.Length - 1, segment + 1)];
		Vector3 p3 = points[Mathf.Min(points.Length - 1, segment + 2)];
		return WaypointInterpolator.CatmullRom(p0, p1, p2, p3, t);
	}

	public Vector3 GetPointAtDistance(float distance)
	{
		int segment;
		return GetPointAtDistance(distance, out segment);
	}

	/// <summary>
	/// The point distance metres along the curve (clamped to its ends), and the index of the
	/// control segment it lies on.
	/// </summary>
	public Vector3 GetPointAtDistance(float distance, out int segment)
	{
		segment = 0;
		if (samplePoints.Count == 0)
		{
			return Vector3.zero;
		}
		if (distance <= 0f || samplePoints.Count == 1)
		{
			return samplePoints[0];
		}
		if (distance >= lengthTotal)
		{
			segment = sampleSegments[sampleSegments.Count - 1];
			return samplePoints[samplePoints.Count - 1];
		}
		int lo = 0;
		int hi = sampleDistances.Count - 1;
		while (lo + 1 < hi)
		{
			int mid = (lo + hi) / 2;
			if (sampleDistances[mid] <= distance)
			{
				lo = mid;
			}
			else
			{
				hi = mid;
			}
		}
		float span = sampleDistances[hi] - sampleDistances[lo];
		float t = span > 0.0001f ? (distance - sampleDistances[lo]) / span : 0f;
		segment = sampleSegments[lo];
		return Vector3.Lerp(samplePoints[lo], samplePoints[hi], t);
	}

	/// <summary>
	/// A point a little further along the curve than distance, to look at when facing along it;
	/// past the end the curve's last direction is continued.
	/// </summary>
	public Vector3 GetForward(float distance, float length)
	{
		const float STEP = 0.5f;
		Vector3 current = GetPointAtDistance(distance);
		if (distance + STEP <= length)
		{
			return GetPointAtDistance(distance + STEP);
		}
		Vector3 before = GetPointAtDistance(distance - STEP);
		return current + (current - before);
	}
}
