/* A blood splat on the HUD camera (ScreenSplatManager): it shows at maxAlpha, slides a little down
 * the screen while it fades, and goes back to the manager's pool. */
using UnityEngine;

public class ScreenSplat : MonoBehaviour
{
	public GameObject childMesh;
	public float duration = 1.5f;
	public float slideSpeed = 0.05f;

	[HideInInspector]
	public float maxAlpha = 1f;

	private float time;
	private Material material;
	private Color baseColor = Color.white;

	public void Initialize()
	{
		time = 0f;
		if (!material && childMesh && childMesh.renderer)
		{
			material = childMesh.renderer.material;
			baseColor = material.color;
		}
		SetAlpha(maxAlpha);
	}

	public void Update()
	{
		time += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
		SetAlpha(maxAlpha * (1f - t));
		transform.localPosition += Vector3.down * slideSpeed * transform.localScale.y * Time.deltaTime;
		if (t >= 1f)
		{
			MonoBehaviorSingleton<ScreenSplatManager>.Instance.ReturnSplat(this);
		}
	}

	private void SetAlpha(float alpha)
	{
		if (material)
		{
			Color c = baseColor;
			c.a = Mathf.Clamp01(alpha);
			material.color = c;
		}
	}
}
