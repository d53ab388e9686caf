/// <summary>
/// Empty subclasses bind the generic serializable factory to track chunks, start positions and
/// waypoints.
/// </summary>
public class TrackChunkFactory : DefaultDataSerializableFactory<TrackChunk>
{
}

public class TrackChunkStartPositionFactory : DefaultDataSerializableFactory<TrackChunkStartPosition>
{
}

public class TrackWaypointFactory : DefaultDataSerializableFactory<TrackWaypoint>
{
}
