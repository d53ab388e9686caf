// Stand-in for the Unity engine's Object: the base of every engine object, with the engine's
// "destroyed equals null" comparison, Instantiate, Destroy and the object queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId = 1;
		int instanceId = nextId++;
		internal void ResetId() { instanceId = nextId++; }
		string objectName = "";
		internal bool isDestroyed;

		public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceId; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && isDestroyed); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.isDestroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- Instantiate ----
		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, position, rotation); }

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, while Unity's DestroyImmediate refuses to
		/// destroy an asset, and logs an error, unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		// ---- queries ----
		public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type, false).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type, false).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindObjects(type, true).ToArray(); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// This stub only runs the constructor through reflection, while Unity's CreateInstance
		/// also calls the new instance's Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}
}
