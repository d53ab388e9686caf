/// <summary>
/// Default serializable factory for ItemsSet, adding nothing to it.
/// </summary>
public class ItemsSetFactory : DefaultDataSerializableFactory<ItemsSet> {
}
