// Stand-in for the game's backend: the request fields and answers that its parts share (the "dt" field's
// base64 fields joined by dots and ended by the check value of the game's Hasher, "[res]TEXT[/res]" and
// "[err]REASON[/err]") and the keeping of each part's state in the folder that the environment variable
// BACKEND_DATA names (none when it is not set).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Server
{
	internal static class Wire
	{
		/// <summary>The JSON form of the parts' state files: fields included.</summary>
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

		internal static string Result(string text) { return "[res]" + text + "[/res]"; }
		internal static string Error(string reason) { return "[err]" + reason + "[/err]"; }

		/// <summary>
		/// The fields of "dt" after the token (when there is one), count of them, once the check value
		/// that ends "dt" is found right; null with the reason otherwise. dottedToken: the token may
		/// itself hold dots (so "dt" may have more parts than the fields need); else the count is exact.
		/// </summary>
		internal static string[] Fields(Dictionary<string, string> form, int count, bool token, bool dottedToken, out string error)
		{
			string[] parts = Parts(form, count, token, dottedToken, out error);
			if (parts == null) return null;
			string[] fields = new string[count];
			Array.Copy(parts, parts.Length - 1 - count, fields, 0, count);
			return fields;
		}

		/// <summary>
		/// The fields of "dt" (the token, without dots, and count more) once the check value that ends it
		/// is found right; null with the reason otherwise.
		/// </summary>
		internal static string[] TokenAndFields(Dictionary<string, string> form, int count, out string error)
		{
			string[] parts = Parts(form, count, true, false, out error);
			if (parts == null) return null;
			string[] fields = new string[count + 1];
			Array.Copy(parts, fields, count + 1);
			return fields;
		}

		/// <summary>The parts of "dt", checked as Fields tells; null with the reason otherwise.</summary>
		static string[] Parts(Dictionary<string, string> form, int count, bool token, bool dottedToken, out string error)
		{
			error = null;
			if (!form.TryGetValue("dt", out string dt) || string.IsNullOrEmpty(dt)) { error = "No data"; return null; }
			string[] parts = dt.Split('.');
			int least = count + 1 + (token ? 1 : 0);
			if (token && dottedToken ? parts.Length < least : parts.Length != least) { error = "Wrong number of fields"; return null; }
			if (!CheckValueOk(parts)) { error = "Wrong check value"; return null; }
			if (token && string.Join(".", parts, 0, parts.Length - 1 - count).Length == 0) { error = "No token"; return null; }
			return parts;
		}

		/// <summary>The game's Hasher: 3 random digits, the XOR of the even bytes, 3 random digits, the XOR of the odd bytes.</summary>
		internal static bool CheckValueOk(string[] parts)
		{
			string data = string.Join(".", parts, 0, parts.Length - 1);
			string check = Decode(parts[parts.Length - 1]);
			if (check == null || check.Length != 12) return false;
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			byte sum1 = 0, sum2 = 0;
			for (int i = 0; i < bytes.Length / 2; i++)
			{
				sum1 ^= bytes[i * 2];
				sum2 ^= bytes[i * 2 + 1];
			}
			return check.Substring(3, 3) == sum1.ToString("000", CultureInfo.InvariantCulture)
				&& check.Substring(9, 3) == sum2.ToString("000", CultureInfo.InvariantCulture);
		}

		internal static bool Int(string s, out int value)
		{
			return int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>The UTF-8 text of the base64, or null when it is not base64.</summary>
		internal static string Decode(string s)
		{
			try { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
			catch (FormatException) { return null; }
		}

		internal static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }

		/// <summary>The path of the file in the BACKEND_DATA folder, or null when there is none.</summary>
		internal static string DataPath(string fileName)
		{
			string folder = Environment.GetEnvironmentVariable("BACKEND_DATA");
			return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, fileName);
		}

		/// <summary>The state kept in the JSON file, or null when there is none or it is not read ("[backend] WHAT not read: ...").</summary>
		internal static T LoadJson<T>(string fileName, string what) where T : class
		{
			string path = DataPath(fileName);
			if (path == null || !File.Exists(path)) return null;
			try { return JsonSerializer.Deserialize<T>(File.ReadAllText(path, Encoding.UTF8), json); }
			catch (Exception e) { Console.Error.WriteLine("[backend] " + what + " not read: " + e.Message); }
			return null;
		}

		/// <summary>Keeps the state in the JSON file, when there is a BACKEND_DATA folder.</summary>
		internal static void SaveJson<T>(string fileName, T state, string what)
		{
			Write(fileName, () => JsonSerializer.Serialize(state, json), what);
		}

		/// <summary>
		/// Writes the text in the file, when there is a BACKEND_DATA folder: through a temporary file, so
		/// that the file is whole or as it was; a failure is told ("[backend] WHAT not written: ...").
		/// </summary>
		internal static void Write(string fileName, Func<string> text, string what)
		{
			string path = DataPath(fileName);
			if (path == null) return;
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				string temp = path + ".tmp";
				File.WriteAllText(temp, text(), Encoding.UTF8);
				File.Move(temp, path, true);
			}
			catch (Exception e) { Console.Error.WriteLine("[backend] " + what + " not written: " + e.Message); }
		}
	}
}
