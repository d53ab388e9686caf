// Stand-in for the Unity engine's Material and Shader: a material keeps its shader and the property
// values set on it (colors, floats, textures, vectors, texture offsets and scales) in dictionaries;
// a property counts as present once a value was set for it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		internal Shader() { }
		/// <summary>The shader of that name (the same object for the same name).</summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!found.TryGetValue(name, out Shader s) || s == null) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Shader shaderRef;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		int queue = -1;

		internal Material() { }
		public Material(Shader shader) { shaderRef = shader; }
		public Material(Material source)
		{
			if (source == null) throw new ArgumentNullException("source");
			name = source.name;
			shaderRef = source.shaderRef;
			queue = source.queue;
			CopyPropertiesFromMaterial(source);
		}
		/// <summary>Unity 4 made a material from shader source text; here only the shader's name is read from it.</summary>
		public Material(string contents)
		{
			Match m = Regex.Match(contents ?? "", "Shader\\s*\"([^\"]*)\"");
			shaderRef = Shader.Find(m.Success ? m.Groups[1].Value : "");
		}

		public Shader shader { get { return shaderRef; } set { shaderRef = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		/// <summary>-1 (the shader's queue) unless set; the shader's queue is taken as 2000 (Geometry).</summary>
		public int renderQueue { get { return queue < 0 ? 2000 : queue; } set { queue = value; } }

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		/// <summary>Unset colors read as white, the usual default of a shader's color property.</summary>
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : new Color(1f, 1f, 1f, 1f); }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float f) ? f : 0f; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
		public Vector4 GetVector(string propertyName)
		{
			if (vectors.TryGetValue(propertyName, out Vector4 v)) return v;
			if (colors.TryGetValue(propertyName, out Color c)) return new Vector4(c.r, c.g, c.b, c.a);
			return new Vector4(0f, 0f, 0f, 0f);
		}
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 o) ? o : new Vector2(0f, 0f); }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return scales.TryGetValue(propertyName, out Vector2 s) ? s : new Vector2(1f, 1f); }

		public bool HasProperty(string propertyName)
		{
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName)
				|| vectors.ContainsKey(propertyName) || offsets.ContainsKey(propertyName) || scales.ContainsKey(propertyName);
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) throw new ArgumentNullException("mat");
			Copy(mat.colors, colors); Copy(mat.floats, floats); Copy(mat.textures, textures);
			Copy(mat.vectors, vectors); Copy(mat.offsets, offsets); Copy(mat.scales, scales);
		}
		static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
		{
			if (ReferenceEquals(from, to)) return;
			foreach (var p in from.ToList()) to[p.Key] = p.Value;
		}

		public bool SetPass(int pass) { return true; }
	}
}
