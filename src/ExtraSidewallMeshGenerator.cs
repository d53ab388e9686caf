/*
 * Builds the extra walls some chunks carry beyond their sidewalls, such as the dome of a big cave,
 * into a separate render-only mesh.
 */
using UnityEngine;

public class ExtraSidewallMeshGenerator
{
	/// <summary>
	/// The generator kinds by the names the chunk code uses.
	/// </summary>
	public static class Type
	{
		public const ExtraSidewallMeshGeneratorType None = ExtraSidewallMeshGeneratorType.None;
		public const ExtraSidewallMeshGeneratorType BigCave = ExtraSidewallMeshGeneratorType.BigCave;
	}

	public ExtraSidewallMeshGeneratorType type;
	public float domeHeight = 14f;
	public float domeWidth = 10f;

	public ExtraSidewallMeshGenerator(ExtraSidewallMeshGeneratorType type)
	{
		this.type = type;
	}

	public void GenerateMesh(MeshBuilder builder, TrackPoint[] points, TrackMaterial material, TrackChunk chunk, TrackChunk lastChunk)
	{
		if (type == ExtraSidewallMeshGeneratorType.None || points.Length < 2)
		{
			return;
		}
		const int SIDES = 6;
		float uvScale = material != null ? material.uvScale : 0.1f;
		int previousBase = -1;
		for (int i = 0; i < points.Length; i++)
		{
			TrackPoint p = points[i];
			Vector3 side = (p.rightSegment - p.leftSegment).normalized;
			float halfWidth = (p.rightSegment - p.leftSegment).magnitude * 0.5f + domeWidth;
			int rowBase = -1;
			for (int s = 0; s <= SIDES; s++)
			{
				float angle = Mathf.PI * s / SIDES;
				Vector3 offset = -side * Mathf.Cos(angle) * halfWidth + p.normal * Mathf.Sin(angle) * domeHeight;
				int index = builder.AddVertex(p.middle + offset, -offset.normalized, new Vector2((float)s / SIDES, p.distance * uvScale));
				if (s == 0)
				{
					rowBase = index;
				}
			}
			if (previousBase >= 0)
			{
				for (int s = 0; s < SIDES; s++)
				{
					builder.AddQuad(previousBase + s, previousBase + s + 1, rowBase + s + 1, rowBase + s);
				}
			}
			previousBase = rowBase;
		}
	}
}
