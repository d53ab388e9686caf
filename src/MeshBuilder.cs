/*
 * Collects vertices, normals, uvs and triangles for one mesh and writes them into a new or reused
 * Mesh. The track builds road and walls into one builder and its extra walls into another.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshBuilder
{
	private List<Vector3> vertices = new List<Vector3>();
	private List<Vector3> normals = new List<Vector3>();
	private List<Vector2> uvs = new List<Vector2>();
	private List<int> triangles = new List<int>();
	private Mesh mesh;

	// Indices of the road's first and last cross-section vertices, whose normals are set to the
	// chunk's end normals so that neighbouring chunks meet without a seam.
	private List<int> startRowIndices = new List<int>();
	private List<int> endRowIndices = new List<int>();

	public int VertexCount { get { return vertices.Count; } }

	/// <summary>
	/// Starts a build into a fresh Mesh.
	/// </summary>
	public void CreateNewMesh()
	{
		Clear();
		mesh = new Mesh();
		mesh.name = "Track";
	}

	/// <summary>
	/// Starts a build that overwrites an existing Mesh.
	/// </summary>
	public void ReuseMesh(Mesh existing)
	{
		Clear();
		mesh = existing;
		mesh.Clear();
	}

	private void Clear()
	{
		vertices.Clear();
		normals.Clear();
		uvs.Clear();
		triangles.Clear();
		startRowIndices.Clear();
		endRowIndices.Clear();
	}

	public bool IsEmpty()
	{
		return triangles.Count == 0;
	}

	public int AddVertex(Vector3 position, Vector3 normal, Vector2 uv)
	{
		vertices.Add(position);
		normals.Add(normal);
		uvs.Add(uv);
		return vertices.Count - 1;
	}

	public void AddTriangle(int a, int b, int c)
	{
		triangles.Add(a);
		triangles.Add(b);
		triangles.Add(c);
	}

	/// <summary>
	/// Two triangles a-b-c and a-c-d.
	/// </summary>
	public void AddQuad(int a, int b, int c, int d)
	{
		AddTriangle(a, b, c);
		AddTriangle(a, c, d);
	}

	/// <summary>
	/// A strip of quads between two rows of positions (same length), with the given normals and a v
	/// coordinate per row.
	/// </summary>
	public void AddStrip(Vector3[] rowA, Vector3[] rowB, Vector3 normalA, Vector3 normalB, float vA, float vB)
	{
		int baseA = vertices.Count;
		for (int i = 0; i < rowA.Length; i++)
		{
			AddVertex(rowA[i], normalA, new Vector2((float)i / Mathf.Max(1, rowA.Length - 1), vA));
		}
		int baseB = vertices.Count;
		for (int i = 0; i < rowB.Length; i++)
		{
			AddVertex(rowB[i], normalB, new Vector2((float)i / Mathf.Max(1, rowB.Length - 1), vB));
		}
		for (int i = 0; i + 1 < rowA.Length; i++)
		{
			AddQuad(baseA + i, baseB + i, baseB + i + 1, baseA + i + 1);
		}
	}

	public void MarkStartRow(int index)
	{
		startRowIndices.Add(index);
	}

	public void MarkEndRow(int index)
	{
		endRowIndices.Add(index);
	}

	public void SetTrackNormalEndpoints(Vector3 startNormal, Vector3 endNormal)
	{
		for (int i = 0; i < startRowIndices.Count; i++)
		{
			normals[startRowIndices[i]] = startNormal;
		}
		for (int i = 0; i < endRowIndices.Count; i++)
		{
			normals[endRowIndices[i]] = endNormal;
		}
	}

	/// <summary>
	/// Writes the collected geometry into the mesh and returns it.
	/// </summary>
	public Mesh GetMesh()
	{
		if (mesh == null)
		{
			mesh = new Mesh();
		}
		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateBounds();
		Mesh result = mesh;
		mesh = null;
		return result;
	}
}
