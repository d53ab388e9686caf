/*
 * The root object of one segment data file: all the segments of one location.
 */
using UnityEngine;

public class SegmentsFile : IDataSerializable
{
	[DataSerializable(factory = typeof(SegmentFactory))]
	public Segment[] segments = new Segment[0];

	public void Serialize(DataSerializer dataSerializer)
	{
		dataSerializer.Serialize("segments", ref segments, SegmentFactory.Instance);
	}
}
