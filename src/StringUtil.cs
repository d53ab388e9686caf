/*
 * Text helpers: base64 of text (as UTF-8) or of bytes and back, numbers with thousands separators
 * for the GUI, and the filtering of one id list by another.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class StringUtil
{
	public static string EncodeTo64(string toEncode)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(toEncode ?? string.Empty));
	}

	public static string EncodeTo64(byte[] toEncode)
	{
		return Convert.ToBase64String(toEncode ?? new byte[0]);
	}

	/// <summary>
	/// The bytes of a base64 text; text that is not base64 gives no bytes.
	/// </summary>
	public static byte[] DecodeFrom64ToByteArray(string encodedData)
	{
		if (string.IsNullOrEmpty(encodedData))
		{
			return new byte[0];
		}

		try
		{
			return Convert.FromBase64String(encodedData.Trim());
		}
		catch (FormatException)
		{
			return new byte[0];
		}
	}

	/// <summary>
	/// The number with a comma between each group of three digits ("1,234,567").
	/// </summary>
	public static string FormatNumbers(int number)
	{
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The strings of source that filter also holds, in source's order. No filter keeps none.
	/// </summary>
	public static string[] FilterStringArray(string[] source, string[] filter)
	{
		List<string> result = new List<string>();
		if (source == null || filter == null)
		{
			return result.ToArray();
		}

		HashSet<string> allowed = new HashSet<string>(filter);
		foreach (string s in source)
		{
			if (allowed.Contains(s))
			{
				result.Add(s);
			}
		}
		return result.ToArray();
	}
}
