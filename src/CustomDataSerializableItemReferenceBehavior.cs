/// <summary>
/// An empty subclass of CustomDataSerializableBehavior; other item-reference types derive from it.
/// </summary>
public class CustomDataSerializableItemReferenceBehavior : CustomDataSerializableBehavior
{
}
