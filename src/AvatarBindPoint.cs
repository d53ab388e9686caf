/*
 * Keeps a bind point's local pose for each accessory ID, and runs in the editor as well as in play
 * mode. A default primary pose and a list of per-accessory poses are stored, and activeTransform
 * refers to the one in use. Each Update either pins the transform to the primary pose while
 * locked, or copies the transform's current pose back into the active entry, so moves made in the
 * scene are recorded. SetActiveTransform applies a stored pose, and the two lookups fall back to
 * the primary pose or "PRIMARY".
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AvatarBindPoint : MonoBehaviour {
	
	public enum AvatarBindPointType {Simple = 0, Complex = 1}
	
	public AvatarBindPointType type;
	public AvatarAccessoryType accesoryType;
	
	public bool locked = true;
	
	[System.Serializable]
	public class DummyTransform {
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		
		public DummyTransform(Transform t) {
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}
		
		public DummyTransform(DummyTransform t) {
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}
		
		public void Sync(Transform t) {
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}
	}

	public DummyTransform activeTransform;
	//default position and location
	public DummyTransform primaryTransform;

	[System.Serializable()]
	public class KeyValuePair {
		public string accessoryID;
		public DummyTransform t;
	}

	public List<KeyValuePair> positionMap = new List<KeyValuePair>();
	
	public void Start() {
		// Initialize runs only when no active pose exists, so poses that were already serialized
		// are not overwritten on load.
		if (activeTransform == null) {
			Initialize();
		}
	}
	
	public void Initialize() {
		primaryTransform = new DummyTransform(transform);
		// Both fields then hold the same object, and Update tells them apart by reference.
		activeTransform = primaryTransform;
	}
	
	public void SetActiveTransform(DummyTransform t) {
		transform.localPosition = t.localPosition;
		transform.localRotation = t.localRotation;
		transform.localScale = t.localScale;
		activeTransform = t;
	}
	
	public void Update() {
		// With an empty map, any other active pose is dropped and the primary pose is used again.
		if (activeTransform != primaryTransform && positionMap.Count == 0) {
			activeTransform = primaryTransform;
		}
		if (locked && activeTransform == primaryTransform) {
			transform.localPosition = activeTransform.localPosition;
			transform.localRotation = activeTransform.localRotation;
			transform.localScale = activeTransform.localScale;
		} else {
			// When unlocked, or when a mapped pose is active, edits to the transform are written
			// back into that stored pose.
			activeTransform.Sync(transform);
		}
	}
	
	public DummyTransform GetTransformByID(string name) {
		foreach (KeyValuePair kvp in positionMap) {
			// The first matching ID wins, so a later entry with the same ID is never returned.
			if (kvp.accessoryID == name) {
				return kvp.t;
			}
		}
		return primaryTransform;
	}
	
	public string GetIDByTransform(DummyTransform t) {
		foreach (KeyValuePair kvp in positionMap) {
			// Compares by reference, so an equal but separate pose is not matched.
			if (kvp.t == t) {
				return kvp.accessoryID;
			}
		}
		return "PRIMARY";
	}
	
	public void OnDrawGizmos() {
		if (positionMap.Count == 0) {		
			Gizmos.color = Color.green;
		} else {
			Gizmos.color = Color.cyan;
			
			// Stored positions are local, so they are converted through the parent, which must
			// exist here.
			Gizmos.DrawWireSphere(transform.parent.TransformPoint(primaryTransform.localPosition), 0.025f);
			foreach (KeyValuePair kvp in positionMap) {
				Gizmos.DrawWireSphere(transform.parent.TransformPoint(kvp.t.localPosition), 0.025f);
			}
			Gizmos.color = Color.yellow;
		}
		
		Gizmos.DrawWireSphere(transform.position, 0.05f);
		if (accesoryType == AvatarAccessoryType.Snowboard) {
			Gizmos.DrawRay(transform.position, transform.forward * 0.25f);
		}
	}
}
