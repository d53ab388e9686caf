// Stand-in for the Unity engine's GameObject: name, tag, layer, activity, components and the
// object queries and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keptOnLoad;
		internal bool isAsset;
		internal bool wasActive; // active in hierarchy as the engine last saw it
		Transform tr;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Engine.BuildingAsset;
			tr = new Transform();
			AttachComponent(tr);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept as the layer in this stub, whereas Unity accepts only layers 0 to 31 and
		/// logs an error for any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag in this stub, and CompareTag is a plain string comparison,
		/// whereas Unity throws when a tag that is not defined is set.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool CompareTag(string t) { return tagName == t; }
		public bool isStatic { get; set; }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (isDestroyed || !activeSelfFlag) return false;
				Transform p = tr.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Engine.RefreshActivity(this);
		}
		public void SetActiveRecursively(bool state)
		{
			activeSelfFlag = state;
			foreach (Transform child in tr.AllDescendants()) child.gameObject.activeSelfFlag = state;
			Engine.RefreshActivity(this);
		}

		// ---- components ----
		internal void AttachComponent(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.name = name;
			AttachComponent(c);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type type) { foreach (Component c in components) if (!c.isDestroyed && type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() { foreach (Component c in components) if (!c.isDestroyed && c is T t) return t; return default(T); }
		public Component GetComponent(string type) { foreach (Component c in components) if (!c.isDestroyed && c.GetType().Name == type) return c; return null; }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return components.Where(c => !c.isDestroyed).OfType<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return Tree(includeInactive).SelectMany(g => g.components).Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.components).Where(c => !c.isDestroyed).OfType<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		public Component GetComponentInParent(Type type) { return GetComponentsInParent(type, false).FirstOrDefault(); }
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			return Parents(includeInactive).SelectMany(g => g.components).Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).ToArray();
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Parents(includeInactive).SelectMany(g => g.components).Where(c => !c.isDestroyed).OfType<T>().ToArray(); }

		// the object and its descendants, depth first; inactive ones only when asked (own object always
		// when active in hierarchy, as the engine does)
		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in tr.children.ToArray())
				foreach (GameObject g in child.gameObject.Tree(includeInactive)) yield return g;
		}
		IEnumerable<GameObject> Parents(bool includeInactive)
		{
			for (Transform t = tr; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
		}

		// Unity 4 shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Engine.Message(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = tr; t != null; t = t.parent) received |= Engine.Message(t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject g in Tree(false).ToList()) received |= Engine.Message(g, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---- finding ----
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null here, and an empty array in FindGameObjectsWithTag
		/// below, unlike Unity, which throws for such a tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.SceneObjects().FirstOrDefault(g => g.tagName == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.SceneObjects().Where(g => g.tagName == tag && g.activeInHierarchy).ToArray(); }

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// The mesh is a new empty Mesh, not Unity's built-in shape for the primitive.
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			// Only spheres and capsules get a matching collider here: a Cylinder, Plane or Quad
			// gets a BoxCollider, whereas Unity gives a cylinder a CapsuleCollider and a plane or
			// quad a MeshCollider.
			switch (type)
			{
				case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
				case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
				default: go.AddComponent<BoxCollider>(); break;
			}
			return go;
		}
	}
}
