/*
 * A picture that stretches to any ObjectSize without distorting its edges: the skin is cut into
 * nine parts, Border reference pixels from each side; the corners keep their size, the edges
 * stretch one way and the middle both ways.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI3DFrame : GUI3DObject
{
	/// <summary>
	/// Width of the skin's edges, in reference pixels of the skin.
	/// </summary>
	public float Border = 16f;

	protected override void RefreshMesh()
	{
		GUI3DSkin skin = GetSkin();
		if (skin == null)
		{
			base.RefreshMesh();
			return;
		}
		if (ObjectSize.x <= 0f || ObjectSize.y <= 0f)
		{
			ObjectSize = skin.Size;
		}
		ApplyMaterial(GUI3DGlobalParameters.Instance.GetMaterial(skin));

		float border = Mathf.Min(Border, ObjectSize.x * 0.5f, ObjectSize.y * 0.5f);
		float borderU = skin.Size.x > 0f ? Border / skin.Size.x * skin.UV.width : 0f;
		float borderV = skin.Size.y > 0f ? Border / skin.Size.y * skin.UV.height : 0f;

		float[] xs = { -ObjectSize.x * 0.5f, -ObjectSize.x * 0.5f + border, ObjectSize.x * 0.5f - border, ObjectSize.x * 0.5f };
		float[] ys = { -ObjectSize.y * 0.5f, -ObjectSize.y * 0.5f + border, ObjectSize.y * 0.5f - border, ObjectSize.y * 0.5f };
		float[] us = { skin.UV.x, skin.UV.x + borderU, skin.UV.x + skin.UV.width - borderU, skin.UV.x + skin.UV.width };
		float[] vs = { skin.UV.y, skin.UV.y + borderV, skin.UV.y + skin.UV.height - borderV, skin.UV.y + skin.UV.height };
		if (InvertHorizontalUV)
		{
			System.Array.Reverse(us);
		}

		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		for (int j = 0; j < 4; j++)
		{
			for (int i = 0; i < 4; i++)
			{
				vertices.Add(new Vector3(xs[i], ys[j], 0f));
				uv.Add(new Vector2(us[i], vs[j]));
			}
		}
		List<int> triangles = new List<int>();
		for (int j = 0; j < 3; j++)
		{
			for (int i = 0; i < 3; i++)
			{
				int a = j * 4 + i;
				triangles.Add(a);
				triangles.Add(a + 4);
				triangles.Add(a + 1);
				triangles.Add(a + 4);
				triangles.Add(a + 5);
				triangles.Add(a + 1);
			}
		}
		SetMesh(vertices.ToArray(), uv.ToArray(), triangles.ToArray());
		meshBuilt = true;
	}
}
