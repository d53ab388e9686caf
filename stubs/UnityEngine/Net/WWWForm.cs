// Stand-in for the Unity engine's WWWForm: the fields of a POST, sent url-encoded
// (application/x-www-form-urlencoded) when there are only text fields, else as multipart/form-data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		class Field { public string name, fileName, mimeType; public byte[] data; public bool binary; }

		readonly List<Field> fields = new List<Field>();
		readonly string boundary;
		bool containsFiles;

		public WWWForm()
		{
			var chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			var rng = new System.Random();
			var sb = new StringBuilder();
			for (int i = 0; i < 40; i++) sb.Append(chars[rng.Next(chars.Length)]);
			boundary = sb.ToString();
		}

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e)
		{
			fields.Add(new Field { name = fieldName, data = e.GetBytes(value ?? ""), mimeType = "text/plain; charset=\"" + e.WebName + "\"" });
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			containsFiles = true;
			fields.Add(new Field
			{
				name = fieldName, data = contents ?? new byte[0], binary = true,
				fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream"
			});
		}

		/// <summary>The Content-Type header to send the data with.</summary>
		public Dictionary<string, string> headers
		{
			get
			{
				var h = new Dictionary<string, string>();
				h["Content-Type"] = containsFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				var ms = new MemoryStream();
				if (!containsFiles)
				{
					for (int i = 0; i < fields.Count; i++)
					{
						if (i > 0) ms.WriteByte((byte)'&');
						Write(ms, WWW.EscapeURL(fields[i].name) + "=" + Escape(fields[i].data));
					}
					return ms.ToArray();
				}
				foreach (Field f in fields)
				{
					Write(ms, "--" + boundary + "\r\n");
					if (f.binary)
					{
						Write(ms, "Content-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName + "\"\r\n");
						Write(ms, "Content-Type: " + f.mimeType + "\r\n\r\n");
					}
					else
					{
						Write(ms, "Content-Type: " + f.mimeType + "\r\n");
						Write(ms, "Content-Disposition: form-data; name=\"" + f.name + "\"\r\n\r\n");
					}
					ms.Write(f.data, 0, f.data.Length);
					Write(ms, "\r\n");
				}
				Write(ms, "--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}

		static void Write(Stream s, string text) { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); }
		// url-encodes bytes already in the field's encoding
		static string Escape(byte[] data)
		{
			var sb = new StringBuilder();
			foreach (byte b in data)
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
