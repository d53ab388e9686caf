// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout): nothing is drawn; each
// frame's controls are recorded as text lines for the host's `screen`, and the button whose label the
// host pressed (`gui LABEL N`: the N-th drawn with that label, the first by default) returns true once
// in the next OnGUI pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text; public Texture image; public string tooltip;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(Texture image) { this.image = image; }
		public static GUIContent none { get { return new GUIContent(""); } }
	}
	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Only fontSize, alignment and wordWrap are copied. Unity's copy constructor copies the
		/// whole style, so richText, fontStyle, font and the state settings start at their defaults
		/// here.
		/// </summary>
		public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap; } }
		public int fontSize; public TextAnchor alignment; public bool wordWrap; public bool richText;
		public FontStyle fontStyle; public Font font;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public static GUIStyle none { get { return new GUIStyle(); } }
		/// <summary>
		/// The size is 8 units per character wide and a fixed 20 high, whatever the font, size or
		/// style, while Unity measures the text with the style's font. A null or empty text gives a
		/// width of 0.
		/// </summary>
		public Vector2 CalcSize(GUIContent content) { return new Vector2((content.text ?? "").Length * 8f, 20f); }
	}
	public class GUIStyleState { public Color textColor = Color.white; public Texture2D background; }
	public class GUISkin : ScriptableObject
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle(), window = new GUIStyle(), toggle = new GUIStyle();
		public Font font;
	}
	public sealed class GUILayoutOption { }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUI
	{
		static List<string> building = new List<string>();
		static List<string> lastFrame = new List<string>();
		static readonly Dictionary<string, int> pressed = new Dictionary<string, int>();
		static readonly Dictionary<string, int> pressedNow = new Dictionary<string, int>();
		static readonly Dictionary<string, int> drawnNow = new Dictionary<string, int>(); // buttons drawn so far this pass, by label
		static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
		static readonly Dictionary<int, string> typedNow = new Dictionary<int, string>();
		static int fields;

		public static GUISkin skin { get; set; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static bool changed { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static string tooltip { get; set; } = "";

		/// <summary>The host presses the n-th button (from 1) with this label in the next OnGUI pass.</summary>
		public static void Press(string label, int n = 1) { pressed[label] = n; }
		/// <summary>The host types text into the text field drawn n-th (from 1) in the next OnGUI pass.</summary>
		public static void Type(int n, string text) { typed[n] = text; }
		/// <summary>The controls drawn in the last frame, one text line each.</summary>
		public static IList<string> Drawn { get { return lastFrame.ToList(); } }

		internal static void BeginFrame() { building = new List<string>(); pressedNow.Clear(); foreach (var p in pressed) pressedNow[p.Key] = p.Value; pressed.Clear(); drawnNow.Clear();
			typedNow.Clear(); foreach (var t in typed) typedNow[t.Key] = t.Value; typed.Clear(); fields = 0; }
		internal static void EndFrame() { lastFrame = building; }
		internal static void Reset() { building.Clear(); lastFrame.Clear(); pressed.Clear(); pressedNow.Clear(); drawnNow.Clear(); typed.Clear(); typedNow.Clear(); }

		internal static void Record(string kind, string text) { building.Add(kind + ": " + text); }
		internal static bool Clicked(string label)
		{
			Record("button", label);
			if (label == null) return false;
			drawnNow[label] = drawnNow.TryGetValue(label, out int n) ? n + 1 : 1;
			if (enabled && pressedNow.TryGetValue(label, out int which) && which == drawnNow[label]) { pressedNow.Remove(label); changed = true; return true; }
			return false;
		}
		internal static string Field(string text)
		{
			string t;
			if (typedNow.TryGetValue(++fields, out t)) { text = t; changed = true; }
			Record("field", text);
			return text;
		}
		static string Text(GUIContent c) { return c == null ? "" : c.text ?? ""; }

		public static void Label(Rect position, string text) { Record("label", text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", text); }
		public static void Label(Rect position, GUIContent content) { Record("label", Text(content)); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("label", Text(content)); }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { Record("box", text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("box", text); }
		public static void Box(Rect position, GUIContent content) { Record("box", Text(content)); }
		public static void Box(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(text); }
		public static bool Button(Rect position, GUIContent content) { return Clicked(Text(content)); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Clicked(Text(content)); }
		public static bool Button(Rect position, Texture image) { return Clicked(image == null ? "" : image.name); }
		/// <summary>
		/// This returns true only in the one pass the host pressed it. Unity's RepeatButton stays
		/// true on every frame the mouse is held down on it.
		/// </summary>
		public static bool RepeatButton(Rect position, string text) { return Clicked(text); }
		public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return Clicked(Text(content)) ? !value : value; }
		public static string TextField(Rect position, string text) { return Field(text); }
		/// <summary>
		/// maxLength is ignored, so text the host types comes back whole, while Unity cuts input to
		/// maxLength.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength) { return Field(text); }
		public static string TextArea(Rect position, string text) { return Field(text); }
		/// <summary>
		/// The slider only records its value and hands it back unchanged, so nothing here moves it
		/// the way dragging a Unity slider does.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { Record("slider", value.ToString()); return value; }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { Record("slider", value.ToString()); return value; }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int chosen = selected;
			for (int i = 0; i < texts.Length; i++) if (Clicked(texts[i])) chosen = i;
			return chosen;
		}
		public static int Toolbar(Rect position, int selected, string[] texts) { return SelectionGrid(position, selected, texts, texts.Length); }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
		/// <summary>
		/// The window function runs at once, and the rect comes back as it was passed. DragWindow
		/// does nothing, so windows never move as they can in Unity.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { Record("window", text); func(id); return clientRect; }
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
		public static void BeginGroup(Rect position) { }
		public static void BeginGroup(Rect position, string text) { Record("group", text); }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
		public delegate void WindowFunction(int id);
	}

	public class GUILayout
	{
		/// <summary>
		/// Each option is empty and carries no size, and no layout is computed, so widths and
		/// heights passed here have no effect, unlike in Unity's GUILayout.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool e) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool e) { return new GUILayoutOption(); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("label", text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("label", text); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Record("label", content == null ? "" : content.text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Record("box", text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Clicked(content == null ? "" : content.text); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return GUI.Clicked(image == null ? "" : image.name); }
		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Clicked(text) ? !value : value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { GUI.Record("slider", value.ToString()); return value; }
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return GUI.Toolbar(new Rect(), selected, texts); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return GUI.SelectionGrid(new Rect(), selected, texts, xCount); }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("group", text); }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { GUI.Record("group", text); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, text); }
	}
}
