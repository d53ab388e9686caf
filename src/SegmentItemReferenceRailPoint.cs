/*
 * One control point of a rail, in the rail's own space.
 */
using UnityEngine;

public class SegmentItemReferenceRailPoint : IDataSerializable
{
	[DataSerializable]
	public Vector3 position;

	public void Serialize(DataSerializer dataSerializer)
	{
		dataSerializer.Serialize("position", ref position);
	}
}
