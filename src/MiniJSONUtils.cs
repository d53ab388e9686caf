/*
 * Reads and writes the fields of the string tables that are sent as JSON. The setters write every
 * value as text (a nested table as its JSON text, bytes as base64); the getters take a table read by
 * MiniJSON and accept a value as text or as a number, giving the default when the table, the field
 * or a readable value is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class MiniJSONUtils
{
	public static void SetInt32(Dictionary<string, string> dict, string key, int value)
	{
		dict[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public static void SetString(Dictionary<string, string> dict, string key, string value)
	{
		dict[key] = value ?? string.Empty;
	}

	public static void SetJson(Dictionary<string, string> dict, string key, Dictionary<string, string> value)
	{
		dict[key] = MiniJSON.jsonEncode(value ?? new Dictionary<string, string>());
	}

	public static void SetBytes(Dictionary<string, string> dict, string key, byte[] value)
	{
		dict[key] = value != null ? Convert.ToBase64String(value) : string.Empty;
	}

	public static int GetInt32(Hashtable ht, string key, int defValue)
	{
		object value = Get(ht, key);
		if (value == null)
		{
			return defValue;
		}

		try
		{
			if (value is string)
			{
				return int.Parse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return defValue;
		}
	}

	public static string GetString(Hashtable ht, string key, string defValue)
	{
		object value = Get(ht, key);
		if (value == null)
		{
			return defValue;
		}
		return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public static Hashtable GetJson(Hashtable ht, string key)
	{
		object value = Get(ht, key);
		if (value is Hashtable)
		{
			return (Hashtable)value;
		}
		if (value is string)
		{
			Hashtable nested = MiniJSON.jsonDecode((string)value) as Hashtable;
			if (nested != null)
			{
				return nested;
			}
		}
		return new Hashtable();
	}

	public static byte[] GetBytes(Hashtable ht, string key, byte[] defValue)
	{
		string value = Get(ht, key) as string;
		if (string.IsNullOrEmpty(value))
		{
			return defValue;
		}

		try
		{
			return Convert.FromBase64String(value);
		}
		catch (FormatException)
		{
			return defValue;
		}
	}

	private static object Get(Hashtable ht, string key)
	{
		if (ht == null || key == null || !ht.ContainsKey(key))
		{
			return null;
		}
		return ht[key];
	}
}
