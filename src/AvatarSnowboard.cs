using UnityEngine;

/// <summary>
/// AvatarSnowboard: holds the snowboard mesh and its quality materials.
/// </summary>
public class AvatarSnowboard : MonoBehaviour {

	public	GameObject	mesh;

	public	Material	lowQualityMaterial;
	public	Material	highQualityMaterial;

	public	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, 0.025f);
	}
}
