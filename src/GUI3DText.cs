/*
 * Text drawn with a bitmap font of GUI3D/Fonts: one quad per glyph, laid out with the font's
 * advances, offsets and kerning, lines split at new lines (and at spaces past MaxWidth), each
 * line aligned by Alignment and the block centred vertically on the object. The glyph texture is
 * the font's first page, loaded from the same folder. Text, Number and SetText rebuild the mesh;
 * RefreshText rebuilds it after Color or layout fields changed. With LocalizationTable and
 * LocalizationKey set, the text comes from GUI3DLocalization when the object wakes or is enabled.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using BmFont;
using UnityEngine;

public class GUI3DText : GUI3DObject
{
	public enum TextAlignment
	{
		Left,
		Center,
		Right,
	}

	/// <summary>
	/// Name of the font description in Resources/GUI3D/Fonts.
	/// </summary>
	public string Font = string.Empty;
	public Color Color = Color.white;
	public TextAlignment Alignment = TextAlignment.Center;
	/// <summary>
	/// Height of a line in reference pixels; 0 draws the font at the size it was made.
	/// </summary>
	public float FontSize;
	/// <summary>
	/// Lines longer than this, in reference pixels, wrap at spaces; 0 never wraps.
	/// </summary>
	public float MaxWidth;
	public string LocalizationTable = string.Empty;
	public string LocalizationKey = string.Empty;

	[SerializeField]
	private string text = string.Empty;

	private static Dictionary<string, Material> fontMaterials = new Dictionary<string, Material>();
	/// <summary>
	/// Fonts that failed to load, so texts changing every frame do not look for them again.
	/// </summary>
	private static HashSet<string> missingFonts = new HashSet<string>();

	private bool localized;

	protected override void Awake()
	{
		Localize();
		base.Awake();
	}

	public override void OnEnable()
	{
		if (Localize())
		{
			RefreshMesh();
		}
		base.OnEnable();
	}

	/// <summary>
	/// Takes the text from the localization table once, when LocalizationTable and
	/// LocalizationKey are set; true when it did.
	/// </summary>
	private bool Localize()
	{
		if (localized || string.IsNullOrEmpty(LocalizationTable) || string.IsNullOrEmpty(LocalizationKey))
		{
			return false;
		}
		localized = true;
		text = GUI3DLocalization.Instance.GetText(LocalizationTable, LocalizationKey, text);
		return true;
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			string newText = value ?? string.Empty;
			if (newText != text || !meshBuilt)
			{
				text = newText;
				RefreshMesh();
			}
		}
	}

	/// <summary>
	/// The text as a whole number: setting writes the number, reading parses the text (0 when it
	/// is not a number).
	/// </summary>
	public int Number
	{
		get
		{
			int value;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return 0;
		}
		set
		{
			Text = value.ToString(CultureInfo.InvariantCulture);
		}
	}

	public void SetText(string newText)
	{
		Text = newText;
	}

	/// <summary>
	/// Rebuilds the glyphs, after Color, Font or a layout field changed.
	/// </summary>
	public void RefreshText()
	{
		RefreshMesh();
	}

	protected override void RefreshMesh()
	{
		meshBuilt = true;
		FontDesc font = null;
		if (!string.IsNullOrEmpty(Font) && !missingFonts.Contains(Font))
		{
			font = GUI3DFontManager.Instance.LoadFont(Font);
			if (font == null)
			{
				Debug.LogWarning("GUI3D font not found: " + Font);
				missingFonts.Add(Font);
			}
		}
		if (font == null || font.fontFile == null || font.fontFile.Common == null)
		{
			if (GetComponent<MeshFilter>() != null)
			{
				SetMesh(new Vector3[0], new Vector2[0], new int[0]);
			}
			return;
		}

		FontCommon common = font.fontFile.Common;
		float scale = 1f;
		if (FontSize > 0f && common.LineHeight > 0)
		{
			scale = FontSize / common.LineHeight;
		}
		float scaleW = common.ScaleW > 0 ? common.ScaleW : 1f;
		float scaleH = common.ScaleH > 0 ? common.ScaleH : 1f;

		List<string> lines = SplitLines(font, scale);
		float lineHeight = common.LineHeight * scale;
		float blockHeight = lines.Count * lineHeight;

		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		float widest = 0f;

		for (int l = 0; l < lines.Count; l++)
		{
			string line = lines[l];
			float width = MeasureLine(font, line, scale);
			widest = Mathf.Max(widest, width);

			float x;
			switch (Alignment)
			{
				case TextAlignment.Left:
					x = MaxWidth > 0f ? -MaxWidth * 0.5f : 0f;
					break;
				case TextAlignment.Right:
					x = (MaxWidth > 0f ? MaxWidth * 0.5f : 0f) - width;
					break;
				default:
					x = -width * 0.5f;
					break;
			}
			float top = blockHeight * 0.5f - l * lineHeight;

			int previous = -1;
			foreach (char c in line)
			{
				FontChar glyph = GetGlyph(font, c);
				if (glyph == null)
				{
					previous = -1;
					continue;
				}
				x += Kerning(font, previous, c) * scale;

				float x0 = x + glyph.XOffset * scale;
				float y1 = top - glyph.YOffset * scale;
				float x1 = x0 + glyph.Width * scale;
				float y0 = y1 - glyph.Height * scale;
				if (glyph.Width > 0 && glyph.Height > 0)
				{
					int index = vertices.Count;
					vertices.Add(new Vector3(x0, y0, 0f));
					vertices.Add(new Vector3(x1, y0, 0f));
					vertices.Add(new Vector3(x0, y1, 0f));
					vertices.Add(new Vector3(x1, y1, 0f));

					float u0 = glyph.X / scaleW;
					float u1 = (glyph.X + glyph.Width) / scaleW;
					float v1 = 1f - glyph.Y / scaleH;
					float v0 = 1f - (glyph.Y + glyph.Height) / scaleH;
					uv.Add(new Vector2(u0, v0));
					uv.Add(new Vector2(u1, v0));
					uv.Add(new Vector2(u0, v1));
					uv.Add(new Vector2(u1, v1));

					triangles.Add(index);
					triangles.Add(index + 2);
					triangles.Add(index + 1);
					triangles.Add(index + 2);
					triangles.Add(index + 3);
					triangles.Add(index + 1);
				}
				x += glyph.XAdvance * scale;
				previous = c;
			}
		}

		ObjectSize = new Vector2(MaxWidth > 0f ? MaxWidth : widest, blockHeight);

		MeshRenderer meshRenderer = EnsureRenderer();
		Material material = FontMaterial(font);
		if (material != null)
		{
			ApplyMaterial(material);
		}
		SetMesh(vertices.ToArray(), uv.ToArray(), triangles.ToArray());

		MeshFilter filter = GetComponent<MeshFilter>();
		Color[] colors = new Color[vertices.Count];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = Color;
		}
		filter.sharedMesh.colors = colors;
		meshRenderer.enabled = true;
	}

	private static FontChar GetGlyph(FontDesc font, char c)
	{
		if (font.Chars == null || c >= font.Chars.Length)
		{
			return null;
		}
		return font.Chars[c];
	}

	private static int Kerning(FontDesc font, int first, char second)
	{
		if (first < 0 || font.fontFile.Kernings == null)
		{
			return 0;
		}
		foreach (FontKerning kerning in font.fontFile.Kernings)
		{
			if (kerning.First == first && kerning.Second == second)
			{
				return kerning.Amount;
			}
		}
		return 0;
	}

	private static float MeasureLine(FontDesc font, string line, float scale)
	{
		float width = 0f;
		int previous = -1;
		foreach (char c in line)
		{
			FontChar glyph = GetGlyph(font, c);
			if (glyph == null)
			{
				previous = -1;
				continue;
			}
			width += (Kerning(font, previous, c) + glyph.XAdvance) * scale;
			previous = c;
		}
		return width;
	}

	/// <summary>
	/// The text's lines: split at new lines, then, with MaxWidth set, wrapped at the last space
	/// that keeps a line within it.
	/// </summary>
	private List<string> SplitLines(FontDesc font, float scale)
	{
		List<string> lines = new List<string>();
		foreach (string paragraph in text.Replace("\r", string.Empty).Split('\n'))
		{
			if (MaxWidth <= 0f)
			{
				lines.Add(paragraph);
				continue;
			}
			StringBuilder current = new StringBuilder();
			foreach (string word in paragraph.Split(' '))
			{
				string candidate = current.Length == 0 ? word : current + " " + word;
				if (current.Length > 0 && MeasureLine(font, candidate, scale) > MaxWidth)
				{
					lines.Add(current.ToString());
					current.Length = 0;
					current.Append(word);
				}
				else
				{
					current.Length = 0;
					current.Append(candidate);
				}
			}
			lines.Add(current.ToString());
		}
		return lines;
	}

	/// <summary>
	/// One material per font, on the texture of the font's first page.
	/// </summary>
	private static Material FontMaterial(FontDesc font)
	{
		if (font.fontFile.Pages == null || font.fontFile.Pages.Length == 0 || string.IsNullOrEmpty(font.fontFile.Pages[0].File))
		{
			return null;
		}
		string texture = "GUI3D/Fonts/" + Path.GetFileNameWithoutExtension(font.fontFile.Pages[0].File);
		Material material;
		if (!fontMaterials.TryGetValue(texture, out material) || material == null)
		{
			material = new Material(Shader.Find("Unlit/Transparent"));
			material.name = Path.GetFileName(texture);
			material.mainTexture = Resources.Load(texture, typeof(Texture2D)) as Texture;
			fontMaterials[texture] = material;
		}
		return material;
	}
}
