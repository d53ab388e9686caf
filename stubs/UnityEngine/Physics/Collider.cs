// Stand-in for the Unity engine's Collider and PhysicMaterial: the base of every collider, with its
// world bounds, attached rigidbody, and a raycast against itself alone.
using System;

namespace UnityEngine
{
	public enum PhysicMaterialCombine { Average = 0, Multiply = 1, Minimum = 2, Maximum = 3 }

	/// <summary>Friction and bounce settings; kept but not used by the stand-in simulation.</summary>
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }

		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public float bounciness { get; set; }
		public Vector3 frictionDirection2 { get; set; }
		public float dynamicFriction2 { get; set; }
		public float staticFriction2 { get; set; }
		public PhysicMaterialCombine frictionCombine { get; set; }
		public PhysicMaterialCombine bounceCombine { get; set; }

		internal PhysicMaterial Copy()
		{
			return new PhysicMaterial(name + " (Instance)")
			{
				dynamicFriction = dynamicFriction, staticFriction = staticFriction, bounciness = bounciness,
				frictionDirection2 = frictionDirection2, dynamicFriction2 = dynamicFriction2, staticFriction2 = staticFriction2,
				frictionCombine = frictionCombine, bounceCombine = bounceCombine
			};
		}
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;
		PhysicMaterial m_SharedMaterial;
		PhysicMaterial m_InstanceMaterial;

		public Collider() { Physics.Track(this); }

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		public PhysicMaterial sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; m_InstanceMaterial = null; }
		}
		/// <summary>The collider's own copy of its material, made on first use as Unity does.</summary>
		public PhysicMaterial material
		{
			get
			{
				if (m_InstanceMaterial == null)
				{
					m_InstanceMaterial = m_SharedMaterial != null ? m_SharedMaterial.Copy() : new PhysicMaterial("Default (Instance)");
					m_SharedMaterial = m_InstanceMaterial;
				}
				return m_InstanceMaterial;
			}
			set { m_SharedMaterial = value; m_InstanceMaterial = value; }
		}

		/// <summary>The rigidbody on this object or the nearest one up its parents.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				if (go == null) return null;
				for (Transform t = go.transform; !ReferenceEquals(t, null); t = t.parent)
				{
					GameObject g = t.gameObject;
					if (ReferenceEquals(g, null)) break;
					foreach (Component c in g.components)
						if (c is Rigidbody rb && !rb.isDestroyed) return rb;
				}
				return null;
			}
		}

		/// <summary>The world-space bounding box (empty when the collider is disabled or inactive).</summary>
		public Bounds bounds
		{
			get
			{
				if (!Physics.Eligible(this)) return new Bounds(Vector3.zero, Vector3.zero);
				return WorldShape().ToBounds();
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.min, max = b.max;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		/// <summary>Casts a ray against this collider only (layers and trigger setting ignored).</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!Physics.Eligible(this)) return false;
			D3 d = D3.From(ray.direction).Normalized;
			if (d.SqrLength == 0) return false;
			return Physics.CastOne(this, WorldShape(), D3.From(ray.origin), d, 0, maxDistance, out hitInfo);
		}

		/// <summary>The collider's shape in world space.</summary>
		internal virtual Shape WorldShape() { return new Shape { kind = ShapeKind.None }; }

		/// <summary>Volume of the world shape (for Rigidbody.SetDensity).</summary>
		internal double Volume()
		{
			Shape s = WorldShape();
			if (s.kind == ShapeKind.Box) return 8 * s.half.x * s.half.y * s.half.z;
			if (s.kind == ShapeKind.Capsule)
			{
				double r = s.radius;
				return Math.PI * r * r * ((s.b - s.a).Length + 4.0 / 3.0 * r);
			}
			return 0;
		}
	}
}
