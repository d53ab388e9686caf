/*
 * Changes a chunk's waypoints just before its meshes are built (bumps, jumps, water dips).
 */
public interface ITrackWaypointModifier
{
	void Modify(TrackChunk chunk);
}
