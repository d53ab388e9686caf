// Stand-in for the Unity engine's Renderer and MeshRenderer: nothing is drawn; a renderer keeps its
// materials (its own copies made on first `material`/`materials` access, as the engine does), its
// switches, gives world bounds from its MeshFilter's mesh, and is seen or not by the cameras (isVisible).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool enabledFlag = true;
		Material[] mats = new Material[0];
		[NonSerialized] Material[] instances; // the copies this renderer made, slot by slot

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		internal bool visibleFlag;
		/// <summary>Whether any camera saw this renderer in the last frame's culling (enabled, its object active,
		/// its layer in the camera's culling mask and its bounds in the camera's view); false before it is culled.</summary>
		public bool isVisible { get { return visibleFlag; } }

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				var m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
				m[0] = value;
				mats = m;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>This renderer's own copy of its first material, made on first access.</summary>
		public Material material
		{
			get { return mats.Length == 0 ? null : Instance(0); }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				var r = new Material[mats.Length];
				for (int i = 0; i < r.Length; i++) r[i] = Instance(i);
				return r;
			}
			set { sharedMaterials = value; }
		}

		Material Instance(int i)
		{
			Material m = mats[i];
			if (m == null) return null;
			if (instances != null && i < instances.Length && ReferenceEquals(instances[i], m)) return m;
			Material copy = new Material(m) { name = m.name + " (Instance)" };
			var a = (Material[])mats.Clone();
			a[i] = copy;
			mats = a;
			var inst = new Material[mats.Length];
			if (instances != null) Array.Copy(instances, inst, Math.Min(instances.Length, inst.Length));
			inst[i] = copy;
			instances = inst;
			return copy;
		}

		/// <summary>The world bounding box: the mesh's bounds (MeshFilter) put through the transform, or a point.</summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Mesh mesh = LocalMesh();
				if (t == null) return new Bounds(Vector3.zero, Vector3.zero);
				if (mesh == null) return new Bounds(t.position, Vector3.zero);
				Bounds local = mesh.bounds;
				Vector3 c = local.center, e = local.extents;
				Vector3 min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3(c.x + ((i & 1) != 0 ? e.x : -e.x), c.y + ((i & 2) != 0 ? e.y : -e.y), c.z + ((i & 4) != 0 ? e.z : -e.z));
					Vector3 w = t.TransformPoint(corner);
					if (i == 0) { min = w; max = w; }
					else { min = Vector3.Min(min, w); max = Vector3.Max(max, w); }
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		Mesh LocalMesh()
		{
			MeshFilter f = gameObject == null ? null : gameObject.GetComponent<MeshFilter>();
			return f == null ? null : f.sharedMesh;
		}
	}

	public class MeshRenderer : Renderer { }
}
