/// <summary>
/// An empty subclass of CustomDataSerializableItemReferenceBehavior that adds no fields or methods.
/// </summary>
public class CustomDataSerializableSegmentItemReferenceBehavior : CustomDataSerializableItemReferenceBehavior
{
}
