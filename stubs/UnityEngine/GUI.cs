// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI, GUILayout, styles, skins, fonts and
// gizmos. Nothing is drawn: the texts of labels, boxes and controls are recorded for the host, and the host
// clicks a control by its text (EngineHost.Click); a text field takes the characters typed in the frame (EngineHost.TypeText,
// Backspace); other controls hand back the value they were given.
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
		[SerializeField] int m_fontSize = 16;

		public Font()
		{
		}

		/// <summary>The size the font was made at (16 until set).</summary>
		public int fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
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

		public GUIContent(string text, Texture image, string tooltip)
		{
			this.text = text;
			this.image = image;
			this.tooltip = tooltip;
		}

		[field: SerializeField] public string text { get; set; }
		[field: SerializeField] public Texture image { get; set; }
		[field: SerializeField] public string tooltip { get; set; }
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

		[field: SerializeField] public string name { get; set; }

		public GUIStyleState normal { get { return m_normal; } set { m_normal = value ?? new GUIStyleState(); } }

		[field: SerializeField] public Font font { get; set; }
		/// <summary>0 means the font's own size.</summary>
		[field: SerializeField] public int fontSize { get; set; }
		[field: SerializeField] public FontStyle fontStyle { get; set; }
		[field: SerializeField] public TextAnchor alignment { get; set; }
		[field: SerializeField] public bool wordWrap { get; set; }
		[field: SerializeField] public bool stretchWidth { get; set; }

		float EffectiveFontSize { get { return fontSize > 0 ? fontSize : (font != null ? font.fontSize : 13); } }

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
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the texture into the rect.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }

		/// <summary>
		/// Nothing is drawn and the rect is ignored: the button reports true only in the frame that
		/// begins after the host clicked its exact text, and only for the first control with that
		/// text, since Clicked then drops the click; in Unity a button returns true when the mouse
		/// is released over its rect.
		/// </summary>
		public static bool Button(Rect position, string text) { return Clicked(text); }

		public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }

		public static string TextField(Rect position, string text) { return TextField(position, text, -1); }

		/// <summary>The text with the characters typed this frame ('\b' takes the last one off), cut to maxLength.</summary>
		public static string TextField(Rect position, string text, int maxLength)
		{
			// Every text field in a frame takes the same typed characters, since there is no
			// keyboard focus here; in Unity only the focused field is edited.
			System.Text.StringBuilder edited = new System.Text.StringBuilder(text ?? "");
			foreach (char c in Input.inputString)
				if (c == '\b')
					edited.Length = Math.Max(0, edited.Length - 1);
				else if (c != '\n' && c != '\r')
					edited.Append(c);
			return Cut(edited.ToString(), maxLength);
		}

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

		/// <summary>
		/// Hands the scroll position back unchanged and clips nothing; in Unity the user can
		/// scroll, and the new position is returned.
		/// </summary>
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

		/// <summary>
		/// xCount is ignored because nothing is laid out; the last button whose text the host
		/// clicked gives the index, and otherwise selected comes back.
		/// </summary>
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

		/// <summary>
		/// Every gizmo call draws nothing here, unlike Unity, which draws gizmos in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
