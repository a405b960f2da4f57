// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI, GUILayout, styles, skins, fonts and
// gizmos. Nothing is drawn: the texts of labels, boxes and controls are recorded for the host, and the host
// clicks a control by its text (EngineHost.Click); other controls hand back the value they were given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	public class Font : Object
	{
		[SerializeField] Material m_material;
		[SerializeField] int m_fontSize = 16;

		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		public Material material { get { return m_material; } set { m_material = value; } }

		/// <summary>The size the font was made at (16 until set).</summary>
		public int fontSize { get { return m_fontSize; } set { m_fontSize = value; } }

		public bool HasCharacter(char c)
		{
			return true;
		}

		public static string[] GetOSInstalledFontNames()
		{
			return new string[0];
		}
	}

	[Serializable]
	public class GUIContent
	{
		public GUIContent()
		{
			text = "";
			tooltip = "";
		}

		public GUIContent(string text) : this(text, null, "")
		{
		}

		public GUIContent(Texture image) : this("", image, "")
		{
		}

		public GUIContent(string text, Texture image) : this(text, image, "")
		{
		}

		public GUIContent(string text, string tooltip) : this(text, null, tooltip)
		{
		}

		public GUIContent(Texture image, string tooltip) : this("", image, tooltip)
		{
		}

		public GUIContent(string text, Texture image, string tooltip)
		{
			this.text = text;
			this.image = image;
			this.tooltip = tooltip;
		}

		public GUIContent(GUIContent src)
		{
			if (src != null)
			{
				text = src.text;
				image = src.image;
				tooltip = src.tooltip;
			}
		}

		[field: SerializeField] public string text { get; set; }
		[field: SerializeField] public Texture image { get; set; }
		[field: SerializeField] public string tooltip { get; set; }

		public static GUIContent none { get { return new GUIContent(""); } }
	}

	[Serializable]
	public class GUIStyleState
	{
		public GUIStyleState()
		{
			textColor = Color.black;
		}

		/// <summary>Black until set.</summary>
		[field: SerializeField] public Color textColor { get; set; }
		[field: SerializeField] public Texture2D background { get; set; }

		internal GUIStyleState Copy()
		{
			GUIStyleState s = new GUIStyleState();
			s.textColor = textColor;
			s.background = background;
			return s;
		}
	}

	[Serializable]
	public class GUIStyle
	{
		[SerializeField] GUIStyleState m_normal = new GUIStyleState();
		[SerializeField] GUIStyleState m_hover = new GUIStyleState();
		[SerializeField] GUIStyleState m_active = new GUIStyleState();
		[SerializeField] GUIStyleState m_focused = new GUIStyleState();
		[SerializeField] GUIStyleState m_onNormal = new GUIStyleState();
		[SerializeField] GUIStyleState m_onHover = new GUIStyleState();
		[SerializeField] GUIStyleState m_onActive = new GUIStyleState();
		[SerializeField] GUIStyleState m_onFocused = new GUIStyleState();

		public GUIStyle()
		{
			name = "";
			alignment = TextAnchor.UpperLeft;
			fontStyle = FontStyle.Normal;
			stretchWidth = true;
		}

		public GUIStyle(GUIStyle other) : this()
		{
			if (other == null)
				return;
			name = other.name;
			m_normal = other.m_normal.Copy();
			m_hover = other.m_hover.Copy();
			m_active = other.m_active.Copy();
			m_focused = other.m_focused.Copy();
			m_onNormal = other.m_onNormal.Copy();
			m_onHover = other.m_onHover.Copy();
			m_onActive = other.m_onActive.Copy();
			m_onFocused = other.m_onFocused.Copy();
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
			contentOffset = other.contentOffset;
		}

		[field: SerializeField] public string name { get; set; }

		public GUIStyleState normal { get { return m_normal; } set { m_normal = value ?? new GUIStyleState(); } }
		public GUIStyleState hover { get { return m_hover; } set { m_hover = value ?? new GUIStyleState(); } }
		public GUIStyleState active { get { return m_active; } set { m_active = value ?? new GUIStyleState(); } }
		public GUIStyleState focused { get { return m_focused; } set { m_focused = value ?? new GUIStyleState(); } }
		public GUIStyleState onNormal { get { return m_onNormal; } set { m_onNormal = value ?? new GUIStyleState(); } }
		public GUIStyleState onHover { get { return m_onHover; } set { m_onHover = value ?? new GUIStyleState(); } }
		public GUIStyleState onActive { get { return m_onActive; } set { m_onActive = value ?? new GUIStyleState(); } }
		public GUIStyleState onFocused { get { return m_onFocused; } set { m_onFocused = value ?? new GUIStyleState(); } }

		[field: SerializeField] public Font font { get; set; }
		/// <summary>0 means the font's own size.</summary>
		[field: SerializeField] public int fontSize { get; set; }
		[field: SerializeField] public FontStyle fontStyle { get; set; }
		[field: SerializeField] public TextAnchor alignment { get; set; }
		[field: SerializeField] public bool wordWrap { get; set; }
		[field: SerializeField] public bool richText { get; set; }
		[field: SerializeField] public float fixedWidth { get; set; }
		[field: SerializeField] public float fixedHeight { get; set; }
		[field: SerializeField] public bool stretchWidth { get; set; }
		[field: SerializeField] public bool stretchHeight { get; set; }
		[field: SerializeField] public Vector2 contentOffset { get; set; }

		float EffectiveFontSize { get { return fontSize > 0 ? fontSize : (font != null ? font.fontSize : 13); } }

		/// <summary>A rough size: half the font size per character across, 1.2 font sizes per line up.</summary>
		public float lineHeight { get { return EffectiveFontSize * 1.2f; } }

		public Vector2 CalcSize(GUIContent content)
		{
			string text = content != null && content.text != null ? content.text : "";
			int longest = 0, lines = 1, run = 0;
			foreach (char c in text)
			{
				if (c == '\n')
				{
					lines++;
					run = 0;
					continue;
				}
				run++;
				longest = Math.Max(longest, run);
			}
			float w = fixedWidth > 0f ? fixedWidth : longest * EffectiveFontSize * 0.5f;
			float h = fixedHeight > 0f ? fixedHeight : lines * lineHeight;
			if (content != null && content.image != null)
			{
				w += content.image.width;
				h = Math.Max(h, content.image.height);
			}
			return new Vector2(w, h);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f)
				return fixedHeight;
			Vector2 size = CalcSize(content);
			if (!wordWrap || width <= 0f || size.x <= width)
				return size.y;
			return size.y * (float)Math.Ceiling(size.x / width);
		}

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
		{
			Vector2 size = CalcSize(content);
			minWidth = wordWrap ? Math.Min(size.x, EffectiveFontSize * 4f) : size.x;
			maxWidth = size.x;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }

		public override string ToString()
		{
			return "GUIStyle '" + name + "'";
		}
	}

	public sealed class GUISkin : ScriptableObject
	{
		[SerializeField] GUIStyle m_box = Named("box");
		[SerializeField] GUIStyle m_button = Named("button");
		[SerializeField] GUIStyle m_label = Named("label");
		[SerializeField] GUIStyle m_textField = Named("textfield");
		[SerializeField] GUIStyle m_textArea = Named("textarea");
		[SerializeField] GUIStyle m_toggle = Named("toggle");
		[SerializeField] GUIStyle m_window = Named("window");
		[SerializeField] GUIStyle m_horizontalSlider = Named("horizontalslider");
		[SerializeField] GUIStyle m_horizontalSliderThumb = Named("horizontalsliderthumb");
		[SerializeField] GUIStyle m_verticalSlider = Named("verticalslider");
		[SerializeField] GUIStyle m_verticalSliderThumb = Named("verticalsliderthumb");
		[SerializeField] GUIStyle m_horizontalScrollbar = Named("horizontalscrollbar");
		[SerializeField] GUIStyle m_verticalScrollbar = Named("verticalscrollbar");
		[SerializeField] GUIStyle m_scrollView = Named("scrollview");
		[SerializeField] GUIStyle[] m_customStyles = new GUIStyle[0];

		static GUIStyle Named(string name)
		{
			GUIStyle s = new GUIStyle();
			s.name = name;
			if (name == "label" || name == "button" || name == "box" || name == "toggle" || name == "window" || name == "textfield" || name == "textarea")
				s.normal.textColor = new Color(0.9f, 0.9f, 0.9f, 1f);
			if (name == "button" || name == "box")
				s.alignment = TextAnchor.MiddleCenter;
			if (name == "label" || name == "textarea" || name == "box")
				s.wordWrap = true;
			return s;
		}

		[field: SerializeField] public Font font { get; set; }

		public GUIStyle box { get { return m_box; } set { m_box = value ?? new GUIStyle(); } }
		public GUIStyle button { get { return m_button; } set { m_button = value ?? new GUIStyle(); } }
		public GUIStyle label { get { return m_label; } set { m_label = value ?? new GUIStyle(); } }
		public GUIStyle textField { get { return m_textField; } set { m_textField = value ?? new GUIStyle(); } }
		public GUIStyle textArea { get { return m_textArea; } set { m_textArea = value ?? new GUIStyle(); } }
		public GUIStyle toggle { get { return m_toggle; } set { m_toggle = value ?? new GUIStyle(); } }
		public GUIStyle window { get { return m_window; } set { m_window = value ?? new GUIStyle(); } }
		public GUIStyle horizontalSlider { get { return m_horizontalSlider; } set { m_horizontalSlider = value ?? new GUIStyle(); } }
		public GUIStyle horizontalSliderThumb { get { return m_horizontalSliderThumb; } set { m_horizontalSliderThumb = value ?? new GUIStyle(); } }
		public GUIStyle verticalSlider { get { return m_verticalSlider; } set { m_verticalSlider = value ?? new GUIStyle(); } }
		public GUIStyle verticalSliderThumb { get { return m_verticalSliderThumb; } set { m_verticalSliderThumb = value ?? new GUIStyle(); } }
		public GUIStyle horizontalScrollbar { get { return m_horizontalScrollbar; } set { m_horizontalScrollbar = value ?? new GUIStyle(); } }
		public GUIStyle verticalScrollbar { get { return m_verticalScrollbar; } set { m_verticalScrollbar = value ?? new GUIStyle(); } }
		public GUIStyle scrollView { get { return m_scrollView; } set { m_scrollView = value ?? new GUIStyle(); } }

		public GUIStyle[] customStyles { get { return m_customStyles; } set { m_customStyles = value ?? new GUIStyle[0]; } }

		/// <summary>The style of that name among the built-in and custom styles, or null.</summary>
		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new GUIStyle[] { m_box, m_button, m_label, m_textField, m_textArea, m_toggle, m_window, m_horizontalSlider,
				m_horizontalSliderThumb, m_verticalSlider, m_verticalSliderThumb, m_horizontalScrollbar, m_verticalScrollbar, m_scrollView })
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			foreach (GUIStyle s in m_customStyles)
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			return null;
		}

		/// <summary>As FindStyle, but an empty style (never null) when there is none.</summary>
		public GUIStyle GetStyle(string styleName)
		{
			return FindStyle(styleName) ?? new GUIStyle();
		}
	}

	public sealed class GUILayoutOption
	{
		internal enum Kind
		{
			Width, Height, MinWidth, MaxWidth, MinHeight, MaxHeight, ExpandWidth, ExpandHeight
		}

		internal readonly Kind kind;
		internal readonly float value;

		internal GUILayoutOption(Kind kind, float value)
		{
			this.kind = kind;
			this.value = value;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin s_skin;
		static readonly List<string> s_drawn = new List<string>();
		static string s_pendingClick;
		static string s_click;

		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		/// <summary>The skin in use: a default one until set (setting null restores the default).</summary>
		public static GUISkin skin
		{
			get
			{
				if (s_skin == null)
				{
					s_skin = ScriptableObject.CreateInstance<GUISkin>();
					s_skin.name = "Default GUISkin";
				}
				return s_skin;
			}
			set { s_skin = value; }
		}

		// ----- what the host sees and does: the texts drawn in the last frame, and a click by text -----

		internal static List<string> Drawn { get { return s_drawn; } }

		internal static void Click(string text)
		{
			s_pendingClick = text;
		}

		internal static void BeginFrame()
		{
			s_drawn.Clear();
			s_click = s_pendingClick;
			s_pendingClick = null;
		}

		internal static void Record(string text)
		{
			if (!string.IsNullOrEmpty(text))
				s_drawn.Add(text);
		}

		internal static bool Clicked(string text)
		{
			Record(text);
			if (s_click == null || s_click != text)
				return false;
			s_click = null;
			return true;
		}

		// ----- controls -----

		public static void Label(Rect position, string text) { Record(text); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record(content != null ? content.text : null); }
		public static void Box(Rect position, string text) { Record(text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record(text); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Record(content != null ? content.text : null); }
		public static void DrawTexture(Rect position, Texture image) { }

		public static bool Button(Rect position, string text) { return Clicked(text); }

		public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }

		public static string TextField(Rect position, string text) { return Cut(text, -1); }
		public static string TextField(Rect position, string text, int maxLength) { return Cut(text, maxLength); }

		internal static string Cut(string text, int maxLength)
		{
			if (text == null)
				return "";
			return maxLength >= 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}

		internal static int Select(int selected, string[] texts)
		{
			for (int i = 0; i < texts.Length; i++)
				if (Clicked(texts[i]))
					selected = i;
			return selected;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }

		/// <summary>Calls the window function once with the id and hands back the rect.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record(text);
			if (func != null)
				func(id);
			return clientRect;
		}
	}

	public static class GUILayout
	{
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			return GUI.Window(id, screenRect, func, text);
		}

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Clicked(text) ? !value : value; }

		/// <summary>The value, clamped between the two ends (in either order).</summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			float lo = Math.Min(leftValue, rightValue), hi = Math.Max(leftValue, rightValue);
			return value < lo ? lo : (value > hi ? hi : value);
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return GUI.Select(selected, texts); }

		public static void Space(float pixels) { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawGUITexture(Rect screenRect, Texture texture) { }
		public static void DrawGUITexture(Rect screenRect, Texture texture, Material mat) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
		public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
	}
}
