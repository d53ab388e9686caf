/*
 * A rail placed by a segment: the rail item plus the control points of its path and how finely
 * its spline mesh is built.
 */
using UnityEngine;

public class SegmentItemReferenceRail : SegmentItemReference
{
	[DataSerializable(factory = typeof(SegmentItemReferenceRailPointFactory))]
	public SegmentItemReferenceRailPoint[] path = new SegmentItemReferenceRailPoint[0];
	[DataSerializable(defaultValueInt = 40)]
	public int splineStepCount = 40;

	public override void Serialize(DataSerializer dataSerializer)
	{
		base.Serialize(dataSerializer);
		dataSerializer.Serialize("splineStepCount", ref splineStepCount);
		dataSerializer.Serialize("path", ref path, SegmentItemReferenceRailPointFactory.Instance);
	}

	public override ItemReference Clone()
	{
		SegmentItemReferenceRail newItem = new SegmentItemReferenceRail();
		CopyTo(newItem);
		return newItem;
	}

	public override void CopyTo(ItemReference newItem)
	{
		base.CopyTo(newItem);
		SegmentItemReferenceRail rail = newItem as SegmentItemReferenceRail;
		if (rail != null)
		{
			rail.path = path;
			rail.splineStepCount = splineStepCount;
		}
	}
}
