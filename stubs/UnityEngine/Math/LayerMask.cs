// Stand-in for the Unity engine's LayerMask: a 32-bit layer bitmask plus the layer name table.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		int m_Mask;

		// Layer index -> name: Unity's built-in layers, then the project's own layers (8..31) from its
		// settings, the file ProjectSettings/Layers.txt of the Resources folder ("index name" lines).
		public static Dictionary<int, string> layerNames = ProjectLayers();

		static Dictionary<int, string> ProjectLayers()
		{
			var names = new Dictionary<int, string> { { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" } };
			string file = System.IO.Path.Combine(Resources.Folder, "ProjectSettings", "Layers.txt");
			if (System.IO.File.Exists(file))
				foreach (string line in System.IO.File.ReadAllLines(file))
				{
					string[] p = line.Trim().Split(new[] { ' ' }, 2);
					int index;
					if (p.Length == 2 && int.TryParse(p[0], out index)) names[index] = p[1].Trim();
				}
			return names;
		}

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static string LayerToName(int layer)
		{
			string name;
			return layerNames.TryGetValue(layer, out name) && name != null ? name : "";
		}

		public static int NameToLayer(string layerName)
		{
			if (layerName == null) return -1;
			foreach (KeyValuePair<int, string> kv in layerNames)
				if (kv.Value == layerName) return kv.Key;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null) throw new ArgumentNullException("layerNames");
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
