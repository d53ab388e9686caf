// Stand-in for the Unity engine's Resources and TextAsset: a file of the game's Resources folder
// (copied beside the program) loads as a TextAsset, a .png file there as a blank Texture2D, a prefab
// path through its [PrefabBuilder], anything else as a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public string text { get { return Encoding.UTF8.GetString(StripBom(data)); } }
		public byte[] bytes { get { return data; } }
		static byte[] StripBom(byte[] b) { return b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? b.Skip(3).ToArray() : b; }
		public override string ToString() { return text; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object result;
		public Object asset { get { return result; } }
	}

	public static class Resources
	{
		/// <summary>The Resources folder: beside the program, or set by the host.</summary>
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		static string FindFile(string path)
		{
			if (!Directory.Exists(Folder)) return null;
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(path);
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem || Path.GetFileName(f) == stem);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab = Engine.Prefab(path);
			if (prefab != null)
			{
				if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)) return prefab;
				if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
			}
			string file = FindFile(path);
			// a picture: a blank texture, whatever type is asked that a texture is
			if (file != null && Path.GetExtension(file) == ".png")
				return systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) ? Placeholder(path, typeof(Texture2D)) : null;
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
			{
				if (file != null) return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
				if (systemTypeInstance == typeof(TextAsset)) return null;
			}
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance)) return null;
			return Placeholder(path, systemTypeInstance);
		}
		static Object Placeholder(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (!placeholders.TryGetValue(key, out Object o))
			{
				o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileName(path);
				placeholders[key] = o;
			}
			return o;
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		/// <summary>
		/// The load finishes at once and the request comes back already done, while Unity's
		/// LoadAsync loads in the background over later frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { result = Load(path, type), done = true }; }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Folder, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), systemTypeInstance)).Where(o => o != null).ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).OfType<T>().ToArray(); }
		/// <summary>
		/// Nothing is freed here, while Unity releases the asset from memory; UnloadUnusedAssets
		/// likewise just returns a finished operation.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}
}
