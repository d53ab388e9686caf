/// <summary>
/// An empty subclass of CustomDataSerializableSegmentItemReferenceBehavior that adds no fields or
/// methods.
/// </summary>
public class CustomDataSerializableSegmentItemReferenceRailBehavior : CustomDataSerializableSegmentItemReferenceBehavior
{
}
