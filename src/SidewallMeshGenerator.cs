/*
 * Builds the walls beside a chunk's road: low hills on open tracks, walls and a roof in caves.
 * The flags tell the rider's physics where it can leave the road.
 */
using UnityEngine;

public class SidewallMeshGenerator
{
	/// <summary>
	/// Metres from the walls' tops up to the roof of a cave.
	/// </summary>
	public const float ROOF_ABOVE_WALLS = 2f;

	public SidewallMeshGeneratorType type;

	public SidewallMeshGenerator(SidewallMeshGeneratorType type)
	{
		this.type = type;
	}

	public bool hasLeftWall
	{
		get { return type != SidewallMeshGeneratorType.None; }
	}

	public bool hasRightWall
	{
		get { return type != SidewallMeshGeneratorType.None; }
	}

	public bool hasCeiling
	{
		get { return type == SidewallMeshGeneratorType.Cave; }
	}

	public void GenerateMesh(MeshBuilder builder, TrackPoint[] points, TrackMaterial material, TrackChunk chunk, TrackChunk lastChunk)
	{
		if (type == SidewallMeshGeneratorType.None || points.Length < 2)
		{
			return;
		}
		float uvScale = material != null ? material.uvScale : 0.1f;
		int[] previous = null;
		for (int i = 0; i < points.Length; i++)
		{
			TrackPoint p = points[i];
			float v = p.distance * uvScale;
			Vector3 side = (p.rightSegment - p.leftSegment).normalized;
			int[] row;
			if (hasCeiling)
			{
				Vector3 roofLeft = p.left + p.normal * ROOF_ABOVE_WALLS;
				Vector3 roofRight = p.right + p.normal * ROOF_ABOVE_WALLS;
				row = new int[]
				{
					builder.AddVertex(p.leftSegment, side, new Vector2(0f, v)),
					builder.AddVertex(roofLeft, side, new Vector2(0.33f, v)),
					builder.AddVertex(roofRight, -p.normal, new Vector2(0.66f, v)),
					builder.AddVertex(p.rightSegment, -side, new Vector2(1f, v))
				};
			}
			else
			{
				row = new int[]
				{
					builder.AddVertex(p.left - side * 4f, p.normal, new Vector2(0f, v)),
					builder.AddVertex(p.leftSegment, p.normal, new Vector2(0.25f, v)),
					builder.AddVertex(p.rightSegment, p.normal, new Vector2(0.75f, v)),
					builder.AddVertex(p.right + side * 4f, p.normal, new Vector2(1f, v))
				};
			}
			if (previous != null && hasCeiling)
			{
				// the cave's walls and roof face inwards, to the road, as their normals do
				builder.AddQuad(previous[0], previous[1], row[1], row[0]);
				builder.AddQuad(previous[1], previous[2], row[2], row[1]);
				builder.AddQuad(previous[2], previous[3], row[3], row[2]);
			}
			else if (previous != null)
			{
				builder.AddQuad(previous[0], row[0], row[1], previous[1]);
				builder.AddQuad(previous[2], row[2], row[3], previous[3]);
			}
			previous = row;
		}
	}
}
