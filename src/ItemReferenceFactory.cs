/// <summary>
/// Default serializable factory for ItemReference, named by the items attribute in ItemsSet.
/// </summary>
public class ItemReferenceFactory : DefaultDataSerializableFactory<ItemReference> {
}
