// Stand-in for the Unity engine's primitive colliders: SphereCollider, BoxCollider, CapsuleCollider
// and MeshCollider (the last taken as the box of its mesh's bounds).
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		Vector3 m_Center;
		float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override Shape WorldShape()
		{
			if (transform == null) return base.WorldShape();
			return Geo.SphereOf(transform, m_Center, m_Radius);
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Center;
		Vector3 m_Size = new Vector3(1f, 1f, 1f);

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 extents
		{
			get { return new Vector3(m_Size.x * 0.5f, m_Size.y * 0.5f, m_Size.z * 0.5f); }
			set { m_Size = new Vector3(value.x * 2f, value.y * 2f, value.z * 2f); }
		}

		internal override Shape WorldShape()
		{
			if (transform == null) return base.WorldShape();
			return Geo.BoxOf(transform, m_Center, m_Size);
		}
	}

	public class CapsuleCollider : Collider
	{
		Vector3 m_Center;
		float m_Radius = 0.5f;
		float m_Height = 2f;
		int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		/// <summary>The axis of the capsule's height: 0 for X, 1 for Y, 2 for Z.</summary>
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		internal override Shape WorldShape()
		{
			if (transform == null) return base.WorldShape();
			return Geo.CapsuleOf(transform, m_Center, m_Radius, m_Height, m_Direction);
		}
	}

	/// <summary>A mesh collider; the stand-in treats it as the box of its mesh's bounds.</summary>
	public class MeshCollider : Collider
	{
		Mesh m_Mesh;
		bool m_MeshSet;
		bool m_Convex;
		bool m_Smooth;

		/// <summary>The mesh used; until one is assigned, the mesh of the object's MeshFilter (as Unity
		/// takes it when the collider is added).</summary>
		public Mesh sharedMesh
		{
			get
			{
				if (m_MeshSet) return m_Mesh;
				MeshFilter mf = gameObject != null ? gameObject.GetComponent<MeshFilter>() : null;
				return mf != null ? mf.sharedMesh : null;
			}
			set { m_Mesh = value; m_MeshSet = true; }
		}
		public bool convex { get { return m_Convex; } set { m_Convex = value; } }
		public bool smoothSphereCollisions { get { return m_Smooth; } set { m_Smooth = value; } }

		internal override Shape WorldShape()
		{
			Mesh m = sharedMesh;
			if (transform == null || m == null) return base.WorldShape();
			Bounds b = m.bounds;
			return Geo.BoxOf(transform, b.center, b.size);
		}
	}
}
