/// <summary>
/// Default serializable factory for SegmentItemReferenceRailPoint, adding nothing to it.
/// </summary>
public class SegmentItemReferenceRailPointFactory : DefaultDataSerializableFactory<SegmentItemReferenceRailPoint> {
}
