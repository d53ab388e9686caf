/*
 * A bar filled from the left to Progress percent of its ObjectSize, cropping its skin to match.
 * ProgressWithEasing moves the fill to the new value at EaseSpeed percent a second of GUI3DManager
 * time, Easing being true meanwhile; BlinkToColor tints the bar with a colour that fades back over
 * BlinkTime seconds.
 */
using UnityEngine;

public class GUI3DProgressBar : GUI3DObject
{
	/// <summary>
	/// Percent per second of an eased change.
	/// </summary>
	public float EaseSpeed = 100f;
	public float BlinkTime = 0.5f;

	private float shown;
	private float target;
	private bool easing;
	private float blinkTimer;
	private Color blinkColor;
	private Color baseColor = Color.white;

	public int Progress
	{
		get
		{
			return Mathf.RoundToInt(target);
		}
		set
		{
			target = Mathf.Clamp(value, 0, 100);
			shown = target;
			easing = false;
			RefreshMesh();
		}
	}

	/// <summary>
	/// Sets the value the bar eases to; reading gives that value.
	/// </summary>
	public int ProgressWithEasing
	{
		get
		{
			return Mathf.RoundToInt(target);
		}
		set
		{
			target = Mathf.Clamp(value, 0, 100);
			easing = target != shown;
		}
	}

	public bool Easing
	{
		get
		{
			return easing;
		}
	}

	public void BlinkToColor(Color blink)
	{
		if (blinkTimer <= 0f)
		{
			baseColor = color;
		}
		blinkColor = blink;
		blinkTimer = BlinkTime;
		color = blink;
	}

	private void Update()
	{
		float dt = GUI3DManager.FrameDeltaTime();
		if (easing)
		{
			float step = EaseSpeed * dt;
			shown = shown < target ? Mathf.Min(shown + step, target) : Mathf.Max(shown - step, target);
			easing = shown != target;
			RefreshMesh();
		}
		if (blinkTimer > 0f)
		{
			blinkTimer -= dt;
			float t = BlinkTime > 0f ? Mathf.Clamp01(blinkTimer / BlinkTime) : 0f;
			color = Color.Lerp(baseColor, blinkColor, t);
		}
	}

	protected override void RefreshMesh()
	{
		GUI3DSkin skin = GetSkin();
		if (skin != null)
		{
			if (ObjectSize.x <= 0f || ObjectSize.y <= 0f)
			{
				ObjectSize = skin.Size;
			}
			ApplyMaterial(GUI3DGlobalParameters.Instance.GetMaterial(skin));
		}
		else if (GetComponent<MeshFilter>() == null)
		{
			meshBuilt = true;
			return;
		}

		float fill = shown / 100f;
		Rect uv = skin != null ? skin.UV : new Rect(0f, 0f, 1f, 1f);
		Vector2 size = new Vector2(ObjectSize.x * fill, ObjectSize.y);
		SetQuad(size, new Rect(uv.x, uv.y, uv.width * fill, uv.height));

		// SetQuad centres the quad; the bar grows from the left edge.
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		Vector3[] vertices = mesh.vertices;
		float shift = (size.x - ObjectSize.x) * 0.5f;
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i].x += shift;
		}
		mesh.vertices = vertices;
		meshBuilt = true;
	}
}
