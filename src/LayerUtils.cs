/*
 * Layer helpers: puts a whole object hierarchy on one layer.
 */
using UnityEngine;

public static class LayerUtils
{
	public static void SetLayerRecursively(Transform root, int layer)
	{
		if (root == null)
		{
			return;
		}
		root.gameObject.layer = layer;
		for (int i = 0; i < root.childCount; i++)
		{
			SetLayerRecursively(root.GetChild(i), layer);
		}
	}
}
