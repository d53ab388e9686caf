// Stand-in for the Unity engine's physics results: RaycastHit, Collision and ContactPoint.
using System.Collections;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal Vector3 m_Barycentric;
		internal float m_Distance;
		internal int m_TriangleIndex;
		internal Vector2 m_UV;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public Vector3 barycentricCoordinate { get { return m_Barycentric; } set { m_Barycentric = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		/// <summary>The index of the mesh triangle hit (a non-convex MeshCollider's); -1 for other colliders.</summary>
		public int triangleIndex { get { return m_TriangleIndex; } }
		public Vector2 textureCoord { get { return m_UV; } }
		/// <summary>
		/// This stub returns the same single UV here and for lightmapCoord as for textureCoord,
		/// while Unity reads textureCoord2 from the mesh's second UV set and lightmapCoord from its
		/// lightmap UVs.
		/// </summary>
		public Vector2 textureCoord2 { get { return m_UV; } }
		public Vector2 lightmapCoord { get { return m_UV; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		/// <summary>The transform of the rigidbody hit, or else of the collider hit.</summary>
		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null) return body.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal Collider m_ThisCollider;
		internal Collider m_OtherCollider;

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_ThisCollider; } }
		public Collider otherCollider { get { return m_OtherCollider; } }
	}

	/// <summary>What OnCollisionEnter/Stay/Exit receive (the stand-in does not send them itself).</summary>
	public class Collision : IEnumerable
	{
		internal Vector3 m_RelativeVelocity;
		internal Rigidbody m_Rigidbody;
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];

		public Collision() { }

		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform
		{
			get
			{
				if (m_Rigidbody != null) return m_Rigidbody.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
		public GameObject gameObject
		{
			get
			{
				if (m_Rigidbody != null) return m_Rigidbody.gameObject;
				return m_Collider != null ? m_Collider.gameObject : null;
			}
		}
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public IEnumerator GetEnumerator() { return m_Contacts.GetEnumerator(); }
	}
}
