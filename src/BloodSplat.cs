/* A blood decal on the floor, handed out by CycledPool. Start lays it down small and it grows to
 * its size (Stretch sets the size; directional splats take directionalScale, stretched along
 * their forward); after its life it fades and, when it came from the pool, puts itself away. */
using UnityEngine;

public class BloodSplat : MonoBehaviour, Poolable
{
	public float growTime = 0.15f;
	public float lifeTime = 15f;
	public float fadeTime = 2f;

	[HideInInspector]
	public bool pool;
	[HideInInspector]
	public bool directional;
	[HideInInspector]
	public Vector3 directionalScale = Vector3.one;

	protected Vector3 targetScale = Vector3.one;
	protected float time;
	private Renderer splatRenderer;
	private Color baseColor = Color.white;
	private bool started;

	public virtual void Start()
	{
		if (!splatRenderer)
		{
			splatRenderer = GetComponentInChildren<Renderer>();
			if (splatRenderer && splatRenderer.material)
			{
				baseColor = splatRenderer.material.color;
			}
		}
		time = 0f;
		started = true;
		if (directional)
		{
			targetScale = directionalScale;
		}
		transform.localScale = targetScale * 0.1f;
		SetAlpha(1f);
	}

	public virtual void Stretch(Vector3 size, Vector3 point)
	{
		targetScale = size;
	}

	public void Update()
	{
		if (!started)
		{
			return;
		}
		time += Time.deltaTime;
		float grow = growTime > 0f ? Mathf.Clamp01(time / growTime) : 1f;
		transform.localScale = Vector3.Lerp(transform.localScale, targetScale, grow);

		if (time > lifeTime)
		{
			float fade = fadeTime > 0f ? Mathf.Clamp01((time - lifeTime) / fadeTime) : 1f;
			SetAlpha(1f - fade);
			if (fade >= 1f)
			{
				started = false;
				if (pool)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}

	public virtual void Reset()
	{
		pool = false;
		directional = false;
		directionalScale = Vector3.one;
		targetScale = Vector3.one;
		time = 0f;
		started = false;
		SetAlpha(1f);
	}

	private void SetAlpha(float alpha)
	{
		if (splatRenderer && splatRenderer.material)
		{
			Color c = baseColor;
			c.a = baseColor.a * alpha;
			splatRenderer.material.color = c;
		}
	}
}
