/*
 * Serializable description of one item placed along the track: its id, distance along the track,
 * offset, rotation and scale, a selection weight, raw parameters and per-child transforms.
 * Serialize reads or writes each field under a fixed key, and Clone and CopyTo copy the data into
 * another instance.
 */
using UnityEngine;

public class ItemReference : IDataSerializable {
        [DataSerializable]
        public string itemId;

        [DataSerializable]
        public float trackDistance;

        [DataSerializable]
        public bool disableColliders = false;

        [DataSerializable(editable=false)]
        public string parameters;

        /// <summary>
        /// Not editable, like parameters; elements are serialized through the default
        /// ItemReferenceEditableTransform factory.
        /// </summary>
        [DataSerializable(factory = typeof(ItemReferenceEditableTransformFactory), editable = false)]
        public ItemReferenceEditableTransform[] editableTransforms;

        [DataSerializable]
        public Vector3 positionOffset = Vector3.zero;

        [DataSerializable]
        public Quaternion trackRotation = Quaternion.identity;

        [DataSerializable]
        public Vector3 scale = Vector3.one;

        [DataSerializable]
        public float probability = 1f;

        public virtual void Serialize(DataSerializer dataSerializer) {
                dataSerializer.Serialize("itemId", ref itemId);
                dataSerializer.Serialize("trackDistance", ref trackDistance);

                dataSerializer.Serialize("positionOffset", ref positionOffset);
                dataSerializer.Serialize("trackRotation", ref trackRotation);
                dataSerializer.Serialize("scale", ref scale);

                dataSerializer.Serialize("disableColliders", ref disableColliders);

                dataSerializer.Serialize("probability", ref probability);

                dataSerializer.Serialize("parameters", ref parameters);
                dataSerializer.Serialize("editableTransforms", ref editableTransforms, DefaultDataSerializableFactory<ItemReferenceEditableTransform>.Instance);
        }

        /// <summary>
        /// Always builds a plain ItemReference; a subclass needs its own Clone override to keep its
        /// type, and CopyTo being virtual lets it copy its extra fields.
        /// </summary>
        public virtual ItemReference Clone() {
                ItemReference newItem = new ItemReference();
                CopyTo(newItem);

                return newItem;
        }

        /// <summary>
        /// Fields are copied by assignment; editableTransforms gets a new array holding the same
        /// element objects, so editing an element through one reference shows in the other. A null
        /// array stays null.
        /// </summary>
        public virtual void CopyTo(ItemReference newItem) {
                newItem.itemId = itemId;
                newItem.trackDistance = trackDistance;

                newItem.positionOffset = positionOffset;
                newItem.trackRotation = trackRotation;
                newItem.scale = scale;

                newItem.disableColliders = disableColliders;

                newItem.probability = probability;

                newItem.parameters = parameters;

                if(editableTransforms != null) {
                        newItem.editableTransforms = (ItemReferenceEditableTransform[])editableTransforms.Clone();
                } else {
                        newItem.editableTransforms = null;
                }
        }

        /// <summary>
        /// Returns itemId, so lists and logs show the item by its id.
        /// </summary>
        public override string ToString() {
                return itemId;
        }
}
