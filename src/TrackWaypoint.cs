/*
 * One cross-section of the track: the middle of the road, its frame (forward, normal, tangent),
 * the half width of the road and the height of the walls, and how far along its chunk it lies.
 * Segment data stores a few of them per chunk; WaypointInterpolator fills in the rest.
 */
using UnityEngine;

public class TrackWaypoint : IDataSerializable
{
	[DataSerializable]
	public Vector3 position;
	[DataSerializable]
	public Vector3 normal = Vector3.up;
	[DataSerializable(defaultValueFloat = 8f)]
	public float halfWidth = 8f;
	[DataSerializable(defaultValueFloat = 4f)]
	public float height = 4f;

	public Vector3 forward = Vector3.forward;
	public Vector3 tangent = Vector3.right;

	/// <summary>
	/// Metres from the first waypoint of the chunk, along the path.
	/// </summary>
	public float trackDistanceAbsolute;
	/// <summary>
	/// trackDistanceAbsolute divided by the chunk length, 0 at the start and 1 at the end.
	/// </summary>
	public float trackDistanceNormalized;

	public Vector3 positionMiddle { get { return position; } }
	public Vector3 positionSegmentLeft { get { return position - tangent * halfWidth; } }
	public Vector3 positionSegmentRight { get { return position + tangent * halfWidth; } }
	public Vector3 positionLeft { get { return positionSegmentLeft + normal * height; } }
	public Vector3 positionRight { get { return positionSegmentRight + normal * height; } }
	public Quaternion rotation { get { return Quaternion.LookRotation(forward, normal); } }

	public void Serialize(DataSerializer dataSerializer)
	{
		dataSerializer.Serialize("position", ref position);
		dataSerializer.Serialize("normal", ref normal);
		dataSerializer.Serialize("halfWidth", ref halfWidth);
		dataSerializer.Serialize("height", ref height);
	}

	/// <summary>
	/// The point on the road tangentDistance metres to the right of the middle (left when negative).
	/// </summary>
	public Vector3 GetTrackPosition(float tangentDistance)
	{
		return position + tangent * tangentDistance;
	}

	public Vector3 GetTrackNormal(float tangentDistance)
	{
		return normal;
	}

	public Quaternion GetTrackRotation(float tangentDistance)
	{
		return Quaternion.LookRotation(forward, GetTrackNormal(tangentDistance));
	}

	/// <summary>
	/// Recomputes tangent from forward and normal, and makes normal perpendicular to forward.
	/// </summary>
	public void UpdateFrame()
	{
		if (forward.sqrMagnitude < 0.0001f)
		{
			forward = Vector3.forward;
		}
		forward.Normalize();
		tangent = Vector3.Cross(normal, forward);
		if (tangent.sqrMagnitude < 0.0001f)
		{
			tangent = Vector3.right;
		}
		tangent.Normalize();
		normal = Vector3.Cross(forward, tangent).normalized;
	}

	public TrackWaypoint Clone()
	{
		TrackWaypoint w = new TrackWaypoint();
		CopyTo(w);
		return w;
	}

	public void CopyTo(TrackWaypoint w)
	{
		w.position = position;
		w.normal = normal;
		w.halfWidth = halfWidth;
		w.height = height;
		w.forward = forward;
		w.tangent = tangent;
		w.trackDistanceAbsolute = trackDistanceAbsolute;
		w.trackDistanceNormalized = trackDistanceNormalized;
	}

	/// <summary>
	/// A copy moved from chunk space into world space by the chunk's position and rotation.
	/// </summary>
	public TrackWaypoint ToWorld(Vector3 origin, Quaternion rot)
	{
		TrackWaypoint w = Clone();
		w.position = origin + rot * position;
		w.normal = rot * normal;
		w.forward = rot * forward;
		w.tangent = rot * tangent;
		return w;
	}
}
