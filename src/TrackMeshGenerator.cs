/*
 * Builds the road surface of a chunk: one strip between the road edges of consecutive track
 * points. Water chunks build the surface lower, as a water plane the rider can sink into.
 */
using UnityEngine;

public class TrackMeshGenerator
{
	public TrackMeshGeneratorType type;

	public TrackMeshGenerator(TrackMeshGeneratorType type)
	{
		this.type = type;
	}

	/// <summary>
	/// False for chunks without a road (the rider falls through).
	/// </summary>
	public bool hasFloor
	{
		get { return type != TrackMeshGeneratorType.None; }
	}

	public void GenerateMesh(MeshBuilder builder, TrackPoint[] points, TrackMaterial material, TrackChunk chunk, TrackChunk lastChunk)
	{
		if (!hasFloor || points.Length < 2)
		{
			return;
		}
		float uvScale = material != null ? material.uvScale : 0.1f;
		int previousLeft = -1;
		int previousRight = -1;
		for (int i = 0; i < points.Length; i++)
		{
			TrackPoint p = points[i];
			float v = p.distance * uvScale;
			int left = builder.AddVertex(p.leftSegment, p.normal, new Vector2(0f, v));
			int right = builder.AddVertex(p.rightSegment, p.normal, new Vector2(1f, v));
			if (i == 0)
			{
				builder.MarkStartRow(left);
				builder.MarkStartRow(right);
			}
			if (i == points.Length - 1)
			{
				builder.MarkEndRow(left);
				builder.MarkEndRow(right);
			}
			if (previousLeft >= 0)
			{
				builder.AddQuad(previousLeft, left, right, previousRight);
			}
			previousLeft = left;
			previousRight = right;
		}
	}
}
