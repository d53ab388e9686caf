// Stand-in for the Unity engine's Mesh and MeshFilter: a mesh keeps its vertex arrays and sub-mesh
// triangle lists (copies in, copies out, as the engine does), computes its bounds from the vertices
// and recalculates real normals; a filter holds a shared mesh and copies it on first `mesh` access.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector3[] norms = new Vector3[0];
		Vector4[] tans = new Vector4[0];
		Vector2[] uvs = new Vector2[0];
		Vector2[] uvs2 = new Vector2[0];
		Color[] cols = new Color[0];
		int[][] subMeshes = { new int[0] };
		Bounds box;

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices
		{
			get { return Copy(verts); }
			set
			{
				verts = Copy(value);
				RecalculateBounds();
			}
		}
		public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
		public Vector4[] tangents { get { return Copy(tans); } set { tans = Copy(value); } }
		public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(uvs2); } set { uvs2 = Copy(value); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }
		public Color32[] colors32
		{
			get { var r = new Color32[cols.Length]; for (int i = 0; i < r.Length; i++) r[i] = cols[i]; return r; }
			set { var c = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < c.Length; i++) c[i] = value[i]; cols = c; }
		}
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds { get { return box; } set { box = value; } }

		public int subMeshCount
		{
			get { return subMeshes.Length; }
			set
			{
				if (value < 0) return;
				var s = new int[value][];
				for (int i = 0; i < value; i++) s[i] = i < subMeshes.Length ? subMeshes[i] : new int[0];
				subMeshes = s;
			}
		}

		/// <summary>All sub-meshes' triangles together; setting them makes one sub-mesh.</summary>
		public int[] triangles
		{
			get { return subMeshes.SelectMany(s => s).ToArray(); }
			set
			{
				int[] t = Copy(value);
				if (!Valid(t)) return;
				subMeshes = new[] { t };
				RecalculateBounds();
			}
		}
		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Length) { Debug.LogError("Failed getting triangles. Submesh index is out of bounds."); return new int[0]; }
			return Copy(subMeshes[submesh]);
		}
		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Length) { Debug.LogError("Failed setting triangles. Submesh index is out of bounds."); return; }
			int[] t = Copy(triangles);
			if (!Valid(t)) return;
			var s = (int[][])subMeshes.Clone();
			s[submesh] = t;
			subMeshes = s;
			RecalculateBounds();
		}

		bool Valid(int[] t)
		{
			if (t.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return false; }
			foreach (int i in t)
				if (i < 0 || i >= verts.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return false; }
			return true;
		}

		public void Clear() { Clear(true); }
		/// <summary>
		/// keepVertexLayout is ignored in this stub, unlike Unity, which keeps the vertex attribute
		/// layout when it is true; here every array is emptied and one empty sub-mesh is left.
		/// </summary>
		public void Clear(bool keepVertexLayout)
		{
			verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0];
			uvs = new Vector2[0]; uvs2 = new Vector2[0]; cols = new Color[0];
			subMeshes = new[] { new int[0] };
			box = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { box = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			box = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>Each vertex gets the normalized sum of its triangles' normals weighted by their areas.</summary>
		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			foreach (int[] tris in subMeshes)
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					int a = tris[i], b = tris[i + 1], c = tris[i + 2];
					Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
					n[a] += face; n[b] += face; n[c] += face;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].sqrMagnitude > 0f ? n[i].normalized : Vector3.zero;
			norms = n;
		}

		/// <summary>
		/// Both bodies are empty in this stub: Unity's Optimize reorders the mesh's triangles and
		/// vertices for the GPU, and MarkDynamic only hints that the mesh will change often.
		/// </summary>
		public void Optimize() { }
		public void MarkDynamic() { }

		internal Mesh CopyMesh()
		{
			return new Mesh
			{
				name = name + " Instance",
				verts = verts, norms = norms, tans = tans, uvs = uvs, uvs2 = uvs2, cols = cols,
				subMeshes = subMeshes, box = box
			};
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;
		[NonSerialized] Mesh instance;

		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		/// <summary>The filter's own mesh: a copy of the shared mesh is made the first time (a new empty mesh when none).</summary>
		public Mesh mesh
		{
			get
			{
				if (instance == null || !ReferenceEquals(instance, shared))
				{
					instance = shared == null ? new Mesh() : shared.CopyMesh();
					shared = instance;
				}
				return instance;
			}
			set { shared = value; instance = value; }
		}
	}
}
