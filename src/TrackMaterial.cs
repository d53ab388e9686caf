/*
 * The look of one track surface: its material, its type and, for water, how fast the waves move.
 */
using UnityEngine;

public class TrackMaterial
{
	public TrackMaterialType type;
	public Material material;
	public float uvScale = 0.1f;
	private Vector2 waterSpeed = new Vector2(0.05f, 0.1f);

	public TrackMaterial(TrackMaterialType type, Material material)
	{
		this.type = type;
		this.material = material;
	}

	public Vector2 WaterSpeed
	{
		get { return waterSpeed; }
		set { waterSpeed = value; }
	}
}
