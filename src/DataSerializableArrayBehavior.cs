/*
 * Declares an edit-mode MonoBehaviour with no members of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DataSerializableArrayBehavior : MonoBehaviour {
}
