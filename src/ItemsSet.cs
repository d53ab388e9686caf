/// <summary>
/// Weighted group of item references; Serialize writes probability first, then items through the
/// default ItemReference factory.
/// </summary>
public class ItemsSet : IDataSerializable {
        [DataSerializable(factory = typeof(ItemReferenceFactory))]
        public ItemReference[] items;
        [DataSerializable]
        public float probability = 1f;

        public virtual void Serialize(DataSerializer dataSerializer) {
                dataSerializer.Serialize("probability", ref probability);
                dataSerializer.Serialize("items", ref items, DefaultDataSerializableFactory<ItemReference>.Instance);
        }
}
