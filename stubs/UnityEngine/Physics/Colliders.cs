// Stand-in for the Unity engine's primitive colliders: SphereCollider, BoxCollider, CapsuleCollider
// and MeshCollider (its world triangles; the box of its mesh's bounds when convex or a trigger).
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

	/// <summary>A mesh collider: queries and controller sweeps meet its triangles (one-sided, as
	/// Unity's non-convex mesh colliders); a convex or trigger one is the box of its mesh's bounds.</summary>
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
			set { m_Mesh = value; m_MeshSet = true; m_Tris = null; } // assigning bakes the mesh anew
		}
		public bool convex { get { return m_Convex; } set { m_Convex = value; } }
		public bool smoothSphereCollisions { get { return m_Smooth; } set { m_Smooth = value; } }

		TriMesh m_Tris;

		internal override Shape WorldShape()
		{
			Mesh m = sharedMesh;
			if (transform == null || m == null) return base.WorldShape();
			Bounds b = m.bounds;
			Shape s = Geo.BoxOf(transform, b.center, b.size);
			// a convex or trigger mesh collider stays the box of its bounds; otherwise its triangles
			if (m_Convex || isTrigger) return s;
			TriMesh tm = Triangles(m);
			s.tris = tm;
			if (tm.Count > 0) { s.min = tm.min; s.max = tm.max; }
			return s;
		}

		static bool SameMatrix(Matrix4x4 a, Matrix4x4 b)
		{
			return a.m00 == b.m00 && a.m01 == b.m01 && a.m02 == b.m02 && a.m03 == b.m03
				&& a.m10 == b.m10 && a.m11 == b.m11 && a.m12 == b.m12 && a.m13 == b.m13
				&& a.m20 == b.m20 && a.m21 == b.m21 && a.m22 == b.m22 && a.m23 == b.m23;
		}

		/// <summary>The mesh's world-space triangles, rebuilt when the mesh (reference, vertex count,
		/// bounds) or the transform's matrix changes.</summary>
		TriMesh Triangles(Mesh m)
		{
			Matrix4x4 mat = transform.localToWorldMatrix;
			int vc = m.vertexCount;
			Bounds mb = m.bounds;
			TriMesh tm = m_Tris;
			if (tm != null && ReferenceEquals(tm.keyMesh, m) && tm.keyVerts == vc && tm.keyBounds.center.Equals(mb.center) && tm.keyBounds.extents.Equals(mb.extents) && SameMatrix(tm.keyMatrix, mat)) return tm;
			tm = TriMesh.Build(m.vertices, m.triangles, mat);
			tm.keyMesh = m; tm.keyVerts = vc; tm.keyBounds = mb; tm.keyMatrix = mat;
			m_Tris = tm;
			return tm;
		}
	}
}
