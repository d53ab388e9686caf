// Stand-in for Prime31's iCloud plug-in (iCloudBinding): the iCloud key-value store, here one device's
// copy of it kept in the file iCloud.txt of Application.persistentDataPath and written on every
// change. synchronize reads the file again and, when another process changed keys there, takes
// their values and raises iCloudManager.keyValueStoreDidChangeEvent with them before it returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class iCloudBinding
{
	static string loadedFrom;
	static Dictionary<string, string> values = new Dictionary<string, string>();

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "iCloud.txt"); } }

	/// <summary>Brings the store up to date with the file; true when it could be read.</summary>
	public static bool synchronize()
	{
		Load();
		Dictionary<string, string> stored;
		try { stored = Read(FilePath); }
		catch (IOException) { return false; }
		List<string> changed = stored.Keys.Union(values.Keys)
			.Where(k => !(stored.TryGetValue(k, out string a) && values.TryGetValue(k, out string b) && a == b)).ToList();
		values = stored;
		if (changed.Count > 0) iCloudManager.RaiseKeyValueStoreDidChange(changed);
		return true;
	}

	/// <summary>The key's text, or null when the store has none.</summary>
	public static string stringForKey(string aKey)
	{
		Load();
		return aKey != null && values.TryGetValue(aKey, out string v) ? v : null;
	}

	public static void setStringForKey(string aKey, string value)
	{
		if (aKey == null) return;
		Load();
		if (value == null) values.Remove(aKey); else values[aKey] = value;
		Write();
	}

	public static void removeObjectForKey(string aKey)
	{
		if (aKey == null) return;
		Load();
		if (values.Remove(aKey)) Write();
	}

	/// <summary>Reads the file once for each data folder.</summary>
	static void Load()
	{
		string path = FilePath;
		if (path == loadedFrom) return;
		loadedFrom = path;
		values = Read(path);
	}

	/// <summary>Lines of "KEY VALUE", each base64 of its UTF-8 text.</summary>
	static Dictionary<string, string> Read(string path)
	{
		var d = new Dictionary<string, string>();
		if (!File.Exists(path)) return d;
		foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
		{
			string[] p = line.Split('\t');
			if (p.Length != 2) continue;
			try { d[Decode(p[0])] = Decode(p[1]); }
			catch (FormatException) { }
		}
		return d;
	}

	static void Write()
	{
		var sb = new StringBuilder();
		foreach (var p in values) sb.Append(Encode(p.Key)).Append('\t').Append(Encode(p.Value)).Append('\n');
		File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
	}

	static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
	static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
}
