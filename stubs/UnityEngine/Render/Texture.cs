// Stand-in for the Unity engine's textures: Texture, Texture2D (a real pixel array, PNG encoding by a
// small own encoder; loaded images keep their bytes at a 2x2 size), RenderTexture and their enums.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13,
		PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36, BGRA32 = 37
	}
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }

	public class Texture : Object
	{
		internal int texWidth, texHeight;
		public virtual int width { get { return texWidth; } set { throw new Exception("not implemented"); } }
		public virtual int height { get { return texHeight; } set { throw new Exception("not implemented"); } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
		public int GetNativeTextureID() { return GetInstanceID(); }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		TextureFormat fmt;
		bool mipmaps;
		byte[] imageBytes; // what LoadImage was given

		internal Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			texWidth = Math.Max(0, width); texHeight = Math.Max(0, height);
			fmt = format; mipmaps = mipmap;
			pixels = new Color[texWidth * texHeight];
		}

		public override int width { get { return texWidth; } }
		public override int height { get { return texHeight; } }
		public TextureFormat format { get { return fmt; } }
		public int mipmapCount
		{
			get
			{
				if (!mipmaps) return 1;
				int n = 1;
				for (int s = Math.Max(texWidth, texHeight); s > 1; s >>= 1) n++;
				return n;
			}
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = Math.Min(Math.Max(x, 0), texWidth - 1);
				y = Math.Min(Math.Max(y, 0), texHeight - 1);
			}
			else
			{
				x = ((x % texWidth) + texWidth) % texWidth;
				y = ((y % texHeight) + texHeight) % texHeight;
			}
			return y * texWidth + x;
		}

		public Color GetPixel(int x, int y) { return pixels.Length == 0 ? new Color(0f, 0f, 0f, 0f) : pixels[Index(x, y)]; }

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		/// <summary>
		/// The mip level is ignored in this stub, so the full-size pixels come back for any level;
		/// Unity returns that level's smaller array.
		/// </summary>
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color32[] GetPixels32()
		{
			var r = new Color32[pixels.Length];
			for (int i = 0; i < r.Length; i++) r[i] = pixels[i];
			return r;
		}
		public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= texWidth || y >= texHeight) return;
			pixels[y * texWidth + x] = color;
		}
		public void SetPixels(Color[] colors) { SetPixels(0, 0, texWidth, texHeight, colors); }
		/// <summary>
		/// As with the getters, miplevel is ignored and the full-size pixels are written, where
		/// Unity writes the given mip level.
		/// </summary>
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel) { SetPixels(x, y, blockWidth, blockHeight, colors); }
		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < pixels.Length; i++) pixels[i] = colors[i];
		}
		public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// <summary>
		/// Empty in this stub: set pixels are already what GetPixels reads, and
		/// makeNoLongerReadable does not stop later reads, unlike Unity.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			texWidth = Math.Max(0, width); texHeight = Math.Max(0, height);
			pixels = new Color[texWidth * texHeight];
			return true;
		}
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			fmt = format; mipmaps = hasMipMap;
			return Resize(width, height);
		}

		/// <summary>Keeps the bytes (no decoding): the texture becomes 2x2. False when they are not a PNG or JPEG.</summary>
		public bool LoadImage(byte[] data)
		{
			bool png = data != null && data.Length >= 8 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G';
			bool jpg = data != null && data.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
			imageBytes = data == null ? new byte[0] : (byte[])data.Clone();
			// Unity fills an undecodable texture with a small question-mark image; here the new
			// 8x8 pixels stay transparent black (0,0,0,0).
			if (!png && !jpg) { Resize(8, 8); return false; }
			Resize(2, 2);
			return true;
		}

		public byte[] EncodeToPNG()
		{
			using (var ms = new MemoryStream())
			{
				ms.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				var ihdr = new byte[13];
				WriteBE(ihdr, 0, (uint)texWidth); WriteBE(ihdr, 4, (uint)texHeight);
				ihdr[8] = 8; ihdr[9] = 6; // 8 bits, RGBA
				WriteChunk(ms, "IHDR", ihdr);
				byte[] raw;
				using (var rows = new MemoryStream())
				{
					using (var z = new ZLibStream(rows, CompressionLevel.Optimal, true))
					{
						var line = new byte[1 + texWidth * 4];
						for (int y = texHeight - 1; y >= 0; y--) // PNG rows run top-down, texture rows bottom-up
						{
							for (int x = 0; x < texWidth; x++)
							{
								Color32 c = pixels[y * texWidth + x];
								line[1 + x * 4] = c.r; line[2 + x * 4] = c.g; line[3 + x * 4] = c.b; line[4 + x * 4] = c.a;
							}
							z.Write(line, 0, line.Length);
						}
					}
					raw = rows.ToArray();
				}
				WriteChunk(ms, "IDAT", raw);
				WriteChunk(ms, "IEND", new byte[0]);
				return ms.ToArray();
			}
		}

		static void WriteBE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			WriteBE(head, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc32.Update(Crc32.Update(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			var tail = new byte[4];
			WriteBE(tail, 0, crc);
			s.Write(tail, 0, 4);
		}
	}

	internal static class Crc32
	{
		static readonly uint[] table = MakeTable();
		static uint[] MakeTable()
		{
			var t = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[n] = c;
			}
			return t;
		}
		internal static uint Update(uint crc, byte[] data, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++) crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
		internal static uint Compute(byte[] data) { return Update(0xFFFFFFFFu, data, 0, data.Length) ^ 0xFFFFFFFFu; }
	}

	public class RenderTexture : Texture
	{
		bool created;
		internal RenderTexture() : this(256, 256, 24) { }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			texWidth = width; texHeight = height; this.depth = depth; this.format = format;
		}
		public override int width { get { return texWidth; } set { texWidth = value; } }
		public override int height { get { return texHeight; } set { texHeight = value; } }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		/// <summary>
		/// Only a flag in this stub, where Unity allocates the texture on the GPU, so IsCreated
		/// reflects just these calls.
		/// </summary>
		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
		public bool IsCreated() { return created; }
	}
}
