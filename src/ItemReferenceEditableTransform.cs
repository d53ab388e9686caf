/*
 * Stores a named local position, scale and rotation for a transform so it can be serialized with
 * an ItemReference and applied back later.
 */
using UnityEngine;

public class ItemReferenceEditableTransform : IDataSerializable {
        [DataSerializable]
        public string name;
        [DataSerializable]
        public Vector3 position;
        [DataSerializable]
        public Vector3 scale;
        [DataSerializable]
        public Quaternion rotation;
        
        public void Serialize(DataSerializer dataSerializer) {
                dataSerializer.Serialize("name", ref name);
                dataSerializer.Serialize("position", ref position);
                dataSerializer.Serialize("scale", ref scale);
                dataSerializer.Serialize("rotation", ref rotation);
        }

        /// <summary>
        /// Writes all three values in local space; name is not applied, so which transform receives
        /// them is up to the caller.
        /// </summary>
        public void CopyTo(Transform transform) {
                transform.localPosition = position;
                transform.localScale = scale;
                transform.localRotation = rotation;
        }

        /// <summary>
        /// Captures the transform's name with its local position, scale and rotation, the inverse
        /// of CopyTo.
        /// </summary>
        public void CopyFrom(Transform transform) {
                name = transform.name;
                position = transform.localPosition;
                scale = transform.localScale;
                rotation = transform.localRotation;
        }

        public override string ToString() {
                return name;
        }
}
