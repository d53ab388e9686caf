/*
 * One piece of track as data: its stored waypoints and the evenly spaced ones built from them, the
 * surface and how its road and walls are built, its item generators and start positions. Once
 * placed on a path it also knows its world position and rotation, its number on the path and how
 * far the track has run before it, and answers where a position or a distance lies on it.
 */
using UnityEngine;

public class TrackChunk : IDataSerializable
{
	[DataSerializable(factory = typeof(TrackWaypointFactory))]
	public TrackWaypoint[] waypoints = new TrackWaypoint[0];
	[DataSerializable]
	public TrackMaterialType trackType = TrackMaterialType.Snow;
	[DataSerializable]
	public TrackMeshGeneratorType trackMeshType = TrackMeshGeneratorType.Default;
	[DataSerializable]
	public SidewallMeshGeneratorType sidewallType = SidewallMeshGeneratorType.Hill;
	[DataSerializable]
	public ExtraSidewallMeshGeneratorType extraSidewallType = ExtraSidewallMeshGeneratorType.None;
	[DataSerializable(factory = typeof(ItemGeneratorFactory))]
	public ItemGenerator[] itemGenerators = new ItemGenerator[0];
	[DataSerializable(factory = typeof(TrackChunkStartPositionFactory))]
	public TrackChunkStartPosition[] startPositions = new TrackChunkStartPosition[0];

	public TrackWaypoint[] interpolatedWaypoints = new TrackWaypoint[0];
	public TrackMeshGenerator trackMeshGenerator;
	public SidewallMeshGenerator sidewallMeshGenerator;
	public ExtraSidewallMeshGenerator extraSidewallMeshGenerator;
	public ITrackWaypointModifier waypointModifier;

	/// <summary>
	/// The chunk's number on its path, counted from 0 at the start of the run.
	/// </summary>
	public int id = -1;
	public Segment segment;
	/// <summary>
	/// The generator that gave the chunk.
	/// </summary>
	public TrackGenerator generator;
	public int chunkNumberInSegment;
	public int itemSetNumber;
	/// <summary>
	/// Metres of track before this chunk's first waypoint.
	/// </summary>
	public float absoluteDistance;
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public TrackChunkDebugInfo debugInfo;

	public void Serialize(DataSerializer dataSerializer)
	{
		dataSerializer.Serialize("trackType", ref trackType);
		dataSerializer.Serialize("trackMeshType", ref trackMeshType);
		dataSerializer.Serialize("sidewallType", ref sidewallType);
		dataSerializer.Serialize("extraSidewallType", ref extraSidewallType);
		dataSerializer.Serialize("waypoints", ref waypoints, TrackWaypointFactory.Instance);
		dataSerializer.Serialize("itemGenerators", ref itemGenerators, ItemGeneratorFactory.Instance);
		dataSerializer.Serialize("startPositions", ref startPositions, TrackChunkStartPositionFactory.Instance);
	}

	/// <summary>
	/// A copy of the stored data, ready to be placed on a path.
	/// </summary>
	public TrackChunk Clone()
	{
		TrackChunk c = new TrackChunk();
		c.waypoints = new TrackWaypoint[waypoints.Length];
		for (int i = 0; i < waypoints.Length; i++)
		{
			c.waypoints[i] = waypoints[i].Clone();
		}
		c.trackType = trackType;
		c.trackMeshType = trackMeshType;
		c.sidewallType = sidewallType;
		c.extraSidewallType = extraSidewallType;
		c.itemGenerators = itemGenerators;
		c.startPositions = startPositions;
		c.segment = segment;
		c.chunkNumberInSegment = chunkNumberInSegment;
		return c;
	}

	/// <summary>
	/// Builds the interpolated waypoints and the mesh generators. The stored waypoints are moved
	/// so that the first one sits at the chunk origin; flipped mirrors the chunk left to right.
	/// </summary>
	public void Prepare(bool flipped)
	{
		if (waypoints.Length > 0)
		{
			Vector3 origin = waypoints[0].position;
			for (int i = 0; i < waypoints.Length; i++)
			{
				waypoints[i].position -= origin;
				if (flipped)
				{
					waypoints[i].position.x = -waypoints[i].position.x;
					waypoints[i].normal.x = -waypoints[i].normal.x;
				}
			}
		}
		interpolatedWaypoints = WaypointInterpolator.Interpolate(waypoints, WaypointInterpolator.DEFAULT_STEP);
		trackMeshGenerator = new TrackMeshGenerator(trackMeshType);
		sidewallMeshGenerator = new SidewallMeshGenerator(sidewallType);
		extraSidewallMeshGenerator = new ExtraSidewallMeshGenerator(extraSidewallType);
	}

	/// <summary>
	/// Puts the chunk right after previous (or at the world origin when there is none), facing
	/// along previous's last waypoint.
	/// </summary>
	public void PlaceAfter(TrackChunk previous, int newId)
	{
		id = newId;
		if (previous == null)
		{
			position = Vector3.zero;
			rotation = Quaternion.identity;
			absoluteDistance = 0f;
			return;
		}
		TrackWaypoint last = previous.interpolatedWaypoints[previous.interpolatedWaypoints.Length - 1];
		position = previous.TransformLocalPositionToGlobal(last.position);
		Vector3 forward = previous.rotation * last.forward;
		Vector3 flat = new Vector3(forward.x, 0f, forward.z);
		if (flat.sqrMagnitude < 0.0001f)
		{
			flat = previous.rotation * Vector3.forward;
		}
		// The chunk data carries its own slope, so only the heading is inherited.
		rotation = Quaternion.LookRotation(flat.normalized, Vector3.up);
		if (interpolatedWaypoints.Length > 0)
		{
			Vector3 first = interpolatedWaypoints[0].forward;
			Vector3 firstFlat = new Vector3(first.x, 0f, first.z);
			if (firstFlat.sqrMagnitude > 0.0001f)
			{
				rotation = rotation * Quaternion.Inverse(Quaternion.LookRotation(firstFlat.normalized, Vector3.up));
			}
		}
		absoluteDistance = previous.absoluteDistance + previous.Length();
	}

	public float Length()
	{
		if (interpolatedWaypoints.Length == 0)
		{
			return 0f;
		}
		return interpolatedWaypoints[interpolatedWaypoints.Length - 1].trackDistanceAbsolute;
	}

	public Vector3 TransformGlobalPositionToLocal(Vector3 globalPosition)
	{
		return Quaternion.Inverse(rotation) * (globalPosition - position);
	}

	public Vector3 TransformLocalPositionToGlobal(Vector3 localPosition)
	{
		return position + rotation * localPosition;
	}

	public Quaternion TransformGlobalRotationToLocal(Quaternion globalRotation)
	{
		return Quaternion.Inverse(rotation) * globalRotation;
	}

	public Quaternion TransformLocalRotationToGlobal(Quaternion localRotation)
	{
		return rotation * localRotation;
	}

	/// <summary>
	/// The world-space waypoint distance metres from the start of the chunk (clamped to the chunk).
	/// </summary>
	public TrackChunkHitInfo CalculateHitInfo(float distance)
	{
		TrackWaypoint local = WaypointInterpolator.InterpolateFromAbsoluteDistance(interpolatedWaypoints, Mathf.Clamp(distance, 0f, Length()));
		TrackWaypoint world = local.ToWorld(position, rotation);
		TrackChunkHitInfo info = new TrackChunkHitInfo();
		info.chunk = this;
		info.waypoint = world;
		info.hitPoint = world.position;
		info.hitNormal = world.normal;
		info.hitForward = world.forward;
		info.pathDistanceAbsolute = absoluteDistance + local.trackDistanceAbsolute;
		return info;
	}

	/// <summary>
	/// Where a world position lies on this chunk: the nearest point of the path, and the distances
	/// across and above the road there.
	/// </summary>
	public TrackChunkHitInfo CalculateHitInfo(Vector3 globalPosition)
	{
		float distance = GetClosestTrackDistance(TransformGlobalPositionToLocal(globalPosition));
		TrackChunkHitInfo info = CalculateHitInfo(distance);
		Vector3 delta = globalPosition - info.waypoint.position;
		info.pathTangetDistance = Vector3.Dot(delta, info.waypoint.tangent);
		info.pathPlaneDistance = Vector3.Dot(delta, info.waypoint.normal);
		info.hitPoint = info.waypoint.GetTrackPosition(info.pathTangetDistance);
		info.hitDistance = Vector3.Distance(globalPosition, info.hitPoint);
		return info;
	}

	/// <summary>
	/// The distance along the chunk of the path point nearest to a chunk-space position, or -1
	/// when the chunk has no waypoints.
	/// </summary>
	public float GetClosestTrackDistance(Vector3 localPosition)
	{
		if (interpolatedWaypoints.Length == 0)
		{
			return -1f;
		}
		float best = float.MaxValue;
		float bestDistance = 0f;
		for (int i = 0; i + 1 < interpolatedWaypoints.Length; i++)
		{
			TrackWaypoint a = interpolatedWaypoints[i];
			TrackWaypoint b = interpolatedWaypoints[i + 1];
			Vector3 ab = b.position - a.position;
			float len2 = ab.sqrMagnitude;
			float t = len2 > 0.0001f ? Mathf.Clamp01(Vector3.Dot(localPosition - a.position, ab) / len2) : 0f;
			Vector3 p = a.position + ab * t;
			float d = (localPosition - p).sqrMagnitude;
			if (d < best)
			{
				best = d;
				bestDistance = Mathf.Lerp(a.trackDistanceAbsolute, b.trackDistanceAbsolute, t);
			}
		}
		if (interpolatedWaypoints.Length == 1)
		{
			bestDistance = 0f;
		}
		return bestDistance;
	}

	/// <summary>
	/// True when a world position projects onto the chunk's path between its first and last
	/// waypoints.
	/// </summary>
	public bool ContainsAlongPath(Vector3 globalPosition)
	{
		return ContainsAlongPath(globalPosition, 0f);
	}

	/// <summary>
	/// Like ContainsAlongPath(globalPosition), with margin metres of slack before the first and
	/// after the last waypoint.
	/// </summary>
	public bool ContainsAlongPath(Vector3 globalPosition, float margin)
	{
		if (interpolatedWaypoints.Length < 2)
		{
			return false;
		}
		Vector3 local = TransformGlobalPositionToLocal(globalPosition);
		TrackWaypoint first = interpolatedWaypoints[0];
		TrackWaypoint last = interpolatedWaypoints[interpolatedWaypoints.Length - 1];
		return Vector3.Dot(local - first.position, first.forward) >= -margin && Vector3.Dot(local - last.position, last.forward) < margin;
	}

	public float GetLastWaypointDistanceToPosition(Vector3 globalPosition)
	{
		if (interpolatedWaypoints.Length == 0)
		{
			return Vector3.Distance(position, globalPosition);
		}
		Vector3 last = TransformLocalPositionToGlobal(interpolatedWaypoints[interpolatedWaypoints.Length - 1].position);
		return Vector3.Distance(last, globalPosition);
	}
}
