/*
 * An empty subclass of CustomDataSerializableBehavior that adds no members of its own.
 */
using UnityEngine;

public class CustomDataSerializableItemReferenceEditableTransformBehavior : CustomDataSerializableBehavior
{
}
