// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI, GUILayout, styles, skins, fonts and
// gizmos. Nothing is drawn and nothing is clicked: controls hand back the value they were given.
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

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static string tooltip { get; set; } = "";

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

		// ----- labels and boxes (drawn nowhere) -----

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, Texture image) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }

		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, Texture image) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, Texture image, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { }

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }

		// ----- controls (never clicked: they hand back what they were given) -----

		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return false; }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return false; }

		public static bool RepeatButton(Rect position, string text) { return false; }
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return false; }

		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static bool Toggle(Rect position, bool value, Texture image) { return value; }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return value; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { return value; }

		public static int Toolbar(Rect position, int selected, string[] texts) { return selected; }
		public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style) { return selected; }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return selected; }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return selected; }

		internal static string Cut(string text, int maxLength)
		{
			if (text == null)
				return "";
			return maxLength >= 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}

		public static string TextField(Rect position, string text) { return Cut(text, -1); }
		public static string TextField(Rect position, string text, int maxLength) { return Cut(text, maxLength); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Cut(text, -1); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Cut(text, maxLength); }
		public static string TextArea(Rect position, string text) { return Cut(text, -1); }
		public static string TextArea(Rect position, string text, int maxLength) { return Cut(text, maxLength); }
		public static string PasswordField(Rect position, string password, char maskChar) { return Cut(password, -1); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return Cut(password, maxLength); }

		internal static float Clamp(float value, float a, float b)
		{
			float lo = Math.Min(a, b), hi = Math.Max(a, b);
			return value < lo ? lo : (value > hi ? hi : value);
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return Clamp(value, leftValue, rightValue); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return Clamp(value, leftValue, rightValue); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return Clamp(value, topValue, bottomValue); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) { return Clamp(value, topValue, bottomValue); }
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) { return Clamp(value, leftValue, rightValue); }
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { return Clamp(value, topValue, bottomValue); }

		// ----- scroll views, groups and windows -----

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void EndScrollView(bool handleScrollWheel) { }
		public static void ScrollTo(Rect position) { }

		public static void BeginGroup(Rect position) { }
		public static void BeginGroup(Rect position, string text) { }
		public static void BeginGroup(Rect position, GUIStyle style) { }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { }
		public static void EndGroup() { }

		/// <summary>Calls the window function once with the id and hands back the rect.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			if (func != null)
				func(id);
			return clientRect;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			return Window(id, clientRect, func, text);
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
		{
			return Window(id, clientRect, func, content != null ? content.text : "");
		}

		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
		public static void BringWindowToFront(int windowID) { }
		public static void FocusWindow(int windowID) { }
		public static void UnfocusWindow() { }

		static string s_nextControlName;
		static string s_focusedControl = "";

		public static void SetNextControlName(string name) { s_nextControlName = name; }
		public static string GetNameOfFocusedControl() { return s_focusedControl; }
		public static void FocusControl(string name) { s_focusedControl = name ?? ""; }
	}

	public static class GUILayout
	{
		// ----- options -----

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Kind.MinWidth, minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Kind.MaxWidth, maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Kind.MinHeight, minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Kind.MaxHeight, maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1f : 0f); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand ? 1f : 0f); }

		// ----- windows -----

		/// <summary>Calls the window function once with the id and hands back the rect.</summary>
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			return GUI.Window(id, screenRect, func, text);
		}

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Window(id, screenRect, func, text);
		}

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options)
		{
			return GUI.Window(id, screenRect, func, content);
		}

		// ----- labels and boxes -----

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }

		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void Box(Texture image, params GUILayoutOption[] options) { }
		public static void Box(GUIContent content, params GUILayoutOption[] options) { }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }

		// ----- controls -----

		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return false; }

		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return false; }

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options) { return value; }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return value; }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return value; }

		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Cut(text, -1); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Cut(text, maxLength); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Cut(text, -1); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Cut(text, -1); }
		public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Cut(text, maxLength); }
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GUI.Cut(password, -1); }

		/// <summary>The value, clamped between the two ends (in either order).</summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.Clamp(value, leftValue, rightValue); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) { return GUI.Clamp(value, leftValue, rightValue); }
		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) { return GUI.Clamp(value, topValue, bottomValue); }
		public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.Clamp(value, leftValue, rightValue); }
		public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, params GUILayoutOption[] options) { return GUI.Clamp(value, topValue, bottomValue); }

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
		public static int SelectionGrid(int selected, GUIContent[] content, int xCount, params GUILayoutOption[] options) { return selected; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return selected; }
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }
		public static int Toolbar(int selected, GUIContent[] content, params GUILayoutOption[] options) { return selected; }
		public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return selected; }

		// ----- layout -----

		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
		public static void EndArea() { }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }

		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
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
