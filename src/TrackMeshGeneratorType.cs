/*
 * How the road of a chunk is built: a flat road, a road with a dip, or water.
 */
public enum TrackMeshGeneratorType
{
	Default,
	Water,
	None
}
