/// <summary>
/// Default serializable factory for SegmentItemsSet, adding nothing to it.
/// </summary>
public class SegmentItemsSetFactory : DefaultDataSerializableFactory<SegmentItemsSet> {
}
