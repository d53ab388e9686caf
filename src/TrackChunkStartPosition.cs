/*
 * A place on a chunk where the rider may be put at the start or after a respawn: a normalized
 * distance along the chunk and an offset across the road.
 */
using UnityEngine;

public class TrackChunkStartPosition : IDataSerializable
{
	[DataSerializable]
	public float trackDistance = 0.1f;
	[DataSerializable]
	public float tangentOffset;

	public void Serialize(DataSerializer dataSerializer)
	{
		dataSerializer.Serialize("trackDistance", ref trackDistance);
		dataSerializer.Serialize("tangentOffset", ref tangentOffset);
	}
}
