/* A hat prefab: its renderers and the material they take on high quality shading (CharBuilder). */
using UnityEngine;

public class AvatarHat : MonoBehaviour
{
	public Renderer[] renderers = new Renderer[0];
	public Material highQualityMaterial;
}
