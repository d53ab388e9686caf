/*
 * The game's text tables. A table is a text file in Resources/GUI3D/Localization/<language>/,
 * read for the device language with English as the fallback, one "key=value" entry a line;
 * empty lines and lines starting with # are skipped, and \n in a value is a new line. Numeric
 * keys are written as numbers. Tables load on first use or with Load, and stay loaded.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GUI3DLocalization
{
	private const string Folder = "GUI3D/Localization/";
	private const string DefaultLanguage = "English";

	private static GUI3DLocalization instance;

	private Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

	public static GUI3DLocalization Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GUI3DLocalization();
			}
			return instance;
		}
	}

	/// <summary>
	/// Loads the table unless it is loaded; a missing table loads as empty, with a warning.
	/// </summary>
	public void Load(string table)
	{
		GetTable(table);
	}

	public string GetText(string table, string key)
	{
		return GetText(table, key, key);
	}

	/// <summary>
	/// The text of key in table, or defaultText when the table has no such key.
	/// </summary>
	public string GetText(string table, string key, string defaultText)
	{
		if (key == null)
		{
			return defaultText;
		}
		string text;
		if (GetTable(table).TryGetValue(key, out text))
		{
			return text;
		}
		return defaultText;
	}

	public string GetText(string table, int key, string defaultText)
	{
		return GetText(table, key.ToString(CultureInfo.InvariantCulture), defaultText);
	}

	private Dictionary<string, string> GetTable(string table)
	{
		if (table == null)
		{
			table = string.Empty;
		}
		Dictionary<string, string> entries;
		if (tables.TryGetValue(table, out entries))
		{
			return entries;
		}

		entries = new Dictionary<string, string>();
		string language = Application.systemLanguage.ToString();
		TextAsset asset = Resources.Load(Folder + language + "/" + table, typeof(TextAsset)) as TextAsset;
		if (asset == null && language != DefaultLanguage)
		{
			asset = Resources.Load(Folder + DefaultLanguage + "/" + table, typeof(TextAsset)) as TextAsset;
		}
		if (asset != null)
		{
			Parse(asset.text, entries);
		}
		else
		{
			Debug.LogWarning("Localization table " + table + " not found.");
		}
		tables[table] = entries;
		return entries;
	}

	private static void Parse(string text, Dictionary<string, string> entries)
	{
		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.TrimEnd('\r');
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
			{
				continue;
			}
			int equals = line.IndexOf('=');
			if (equals <= 0)
			{
				continue;
			}
			string key = line.Substring(0, equals).Trim();
			string value = line.Substring(equals + 1).Replace("\\n", "\n");
			entries[key] = value;
		}
	}
}
