// Stand-in for the Unity engine (UnityEngine): Input, fed by the host one frame at a time, and KeyCode.
// The project's Input Manager (the virtual buttons and the keys that press them) is read, as Unity does,
// from the project's settings: ProjectSettings/InputManager.txt beside the Assets folder, one button a
// line, "name: key, key, ...", with Unity's key names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		RightCommand = 309,
		RightApple = 309,
		LeftCommand = 310,
		LeftApple = 310,
		LeftWindows = 311,
		RightWindows = 312,
		AltGr = 313,
		Help = 315,
		Print = 316,
		SysReq = 317,
		Break = 318,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
		JoystickButton16 = 346,
		JoystickButton17 = 347,
		JoystickButton18 = 348,
		JoystickButton19 = 349,
		Joystick1Button0 = 350,
		Joystick1Button1 = 351,
		Joystick1Button2 = 352,
		Joystick1Button3 = 353,
		Joystick1Button4 = 354,
		Joystick1Button5 = 355,
		Joystick1Button6 = 356,
		Joystick1Button7 = 357,
		Joystick1Button8 = 358,
		Joystick1Button9 = 359,
		Joystick1Button10 = 360,
		Joystick1Button11 = 361,
		Joystick1Button12 = 362,
		Joystick1Button13 = 363,
		Joystick1Button14 = 364,
		Joystick1Button15 = 365,
		Joystick1Button16 = 366,
		Joystick1Button17 = 367,
		Joystick1Button18 = 368,
		Joystick1Button19 = 369,
		Joystick2Button0 = 370,
		Joystick2Button1 = 371,
		Joystick2Button2 = 372,
		Joystick2Button3 = 373,
		Joystick2Button4 = 374,
		Joystick2Button5 = 375,
		Joystick2Button6 = 376,
		Joystick2Button7 = 377,
		Joystick2Button8 = 378,
		Joystick2Button9 = 379,
		Joystick2Button10 = 380,
		Joystick2Button11 = 381,
		Joystick2Button12 = 382,
		Joystick2Button13 = 383,
		Joystick2Button14 = 384,
		Joystick2Button15 = 385,
		Joystick2Button16 = 386,
		Joystick2Button17 = 387,
		Joystick2Button18 = 388,
		Joystick2Button19 = 389,
		Joystick3Button0 = 390,
		Joystick3Button1 = 391,
		Joystick3Button2 = 392,
		Joystick3Button3 = 393,
		Joystick3Button4 = 394,
		Joystick3Button5 = 395,
		Joystick3Button6 = 396,
		Joystick3Button7 = 397,
		Joystick3Button8 = 398,
		Joystick3Button9 = 399,
		Joystick3Button10 = 400,
		Joystick3Button11 = 401,
		Joystick3Button12 = 402,
		Joystick3Button13 = 403,
		Joystick3Button14 = 404,
		Joystick3Button15 = 405,
		Joystick3Button16 = 406,
		Joystick3Button17 = 407,
		Joystick3Button18 = 408,
		Joystick3Button19 = 409,
		Joystick4Button0 = 410,
		Joystick4Button1 = 411,
		Joystick4Button2 = 412,
		Joystick4Button3 = 413,
		Joystick4Button4 = 414,
		Joystick4Button5 = 415,
		Joystick4Button6 = 416,
		Joystick4Button7 = 417,
		Joystick4Button8 = 418,
		Joystick4Button9 = 419,
		Joystick4Button10 = 420,
		Joystick4Button11 = 421,
		Joystick4Button12 = 422,
		Joystick4Button13 = 423,
		Joystick4Button14 = 424,
		Joystick4Button15 = 425,
		Joystick4Button16 = 426,
		Joystick4Button17 = 427,
		Joystick4Button18 = 428,
		Joystick4Button19 = 429
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_hostKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_previousKeys = new HashSet<KeyCode>();
		static readonly HashSet<string> s_hostButtons = new HashSet<string>();
		static HashSet<string> s_buttons = new HashSet<string>();
		static HashSet<string> s_previousButtons = new HashSet<string>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static string s_hostText = "";
		static string s_text = "";
		static string[] s_joystickNames = new string[0];
		static Dictionary<string, KeyCode[]> s_virtualButtons;

		/// <summary>
		/// The button table is built on first use from a text file of key lists and kept until
		/// ReloadSettings clears it; a missing file gives an empty table. Unity loads its Input
		/// Manager from the serialized InputManager.asset, whose entries are axes with positive and
		/// negative keys, sensitivity and gravity rather than plain key lists.
		/// </summary>
		static Dictionary<string, KeyCode[]> VirtualButtons
		{
			get
			{
				if (s_virtualButtons != null)
					return s_virtualButtons;
				s_virtualButtons = new Dictionary<string, KeyCode[]>();
				string path = System.IO.Path.Combine(Application.dataPath, "..", "ProjectSettings", "InputManager.txt");
				if (!System.IO.File.Exists(path))
					return s_virtualButtons;
				foreach (string line in System.IO.File.ReadAllLines(path))
				{
					int colon = line.IndexOf(':');
					if (colon <= 0 || line.TrimStart().StartsWith("#"))
						continue;
					List<KeyCode> keys = new List<KeyCode>();
					foreach (string key in line.Substring(colon + 1).Split(','))
						if (key.Trim().Length > 0)
							keys.Add(KeyFromName(key));
					s_virtualButtons[line.Substring(0, colon).Trim()] = keys.ToArray();
				}
				return s_virtualButtons;
			}
		}

		internal static void ReloadSettings()
		{
			s_virtualButtons = null;
		}

		static bool ButtonHeld(HashSet<string> buttons, HashSet<KeyCode> keys, string name)
		{
			if (buttons.Contains(name))
				return true;
			KeyCode[] mapped;
			if (VirtualButtons.TryGetValue(name, out mapped))
				foreach (KeyCode key in mapped)
					if (keys.Contains(key))
						return true;
			return false;
		}

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down)
				s_hostKeys.Add(key);
			else
				s_hostKeys.Remove(key);
		}

		internal static void SetButton(string name, bool down)
		{
			if (down)
				s_hostButtons.Add(name);
			else
				s_hostButtons.Remove(name);
		}

		internal static void SetAxis(string name, float value)
		{
			s_axes[name] = Mathf.Clamp(value, -1f, 1f);
		}

		internal static void TypeText(string text)
		{
			s_hostText += text;
		}

		internal static void SetJoystickNames(string[] names)
		{
			s_joystickNames = (string[])names.Clone();
		}

		internal static void BeginFrame()
		{
			s_previousKeys = s_keys;
			s_keys = new HashSet<KeyCode>(s_hostKeys);
			s_previousButtons = s_buttons;
			s_buttons = new HashSet<string>(s_hostButtons);
			// the characters typed this frame, as Unity's inputString ('\b' for a Backspace)
			s_text = s_hostText + (GetKeyDown(KeyCode.Backspace) ? "\b" : "");
			s_hostText = "";
		}

		internal static string inputString { get { return s_text; } }

		internal static void ResetState()
		{
			s_hostKeys.Clear();
			s_keys = new HashSet<KeyCode>();
			s_previousKeys = new HashSet<KeyCode>();
			s_hostButtons.Clear();
			s_buttons = new HashSet<string>();
			s_previousButtons = new HashSet<string>();
			s_axes.Clear();
			s_hostText = "";
			s_text = "";
			s_joystickNames = new string[0];
		}

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_previousKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_keys.Contains(key) && s_previousKeys.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
		/// <summary>
		/// A name that the host never set and that has no row in the table gives false here, where
		/// Unity throws an ArgumentException saying the button is not set up.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return ButtonHeld(s_buttons, s_keys, buttonName) && !ButtonHeld(s_previousButtons, s_previousKeys, buttonName); }
		public static bool GetButtonUp(string buttonName) { return !ButtonHeld(s_buttons, s_keys, buttonName) && ButtonHeld(s_previousButtons, s_previousKeys, buttonName); }

		/// <summary>
		/// Gives the host's value as set, clamped to -1..1, and 0 for an axis never set. Unity
		/// smooths key-driven axes by the Input Manager's sensitivity and gravity, and throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return s_axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		/// <summary>
		/// Gives only the sign of the value (0.3 gives 1). Unity's raw value skips smoothing but
		/// keeps a joystick's fractional reading.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			float value = GetAxis(axisName);
			return value > 0f ? 1f : value < 0f ? -1f : 0f;
		}

		public static string[] GetJoystickNames()
		{
			return (string[])s_joystickNames.Clone();
		}

		// Unity's key names: "a", "1", "up", "left shift", "[1]", "f1", "mouse 0", "joystick button 0", "joystick 1 button 0".
		static KeyCode KeyFromName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
				return (KeyCode)n[0];
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
				return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1]))
				return KeyCode.Keypad0 + (n[1] - '0');
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "space": return KeyCode.Space;
				case "return": return KeyCode.Return;
				case "enter": return KeyCode.KeypadEnter;
				case "escape": return KeyCode.Escape;
				case "tab": return KeyCode.Tab;
				case "backspace": return KeyCode.Backspace;
				case "delete": return KeyCode.Delete;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
			}
			if (n.StartsWith("f") && n.Length <= 3)
			{
				int f;
				if (int.TryParse(n.Substring(1), out f) && f >= 1 && f <= 15)
					return KeyCode.F1 + (f - 1);
			}
			if (n.StartsWith("mouse "))
				return KeyCode.Mouse0 + int.Parse(n.Substring(6));
			if (n.StartsWith("joystick button "))
				return KeyCode.JoystickButton0 + int.Parse(n.Substring(16));
			if (n.StartsWith("joystick ") && n.Contains(" button "))
			{
				string[] parts = n.Split(' ');
				return KeyCode.Joystick1Button0 + (int.Parse(parts[1]) - 1) * 20 + int.Parse(parts[3]);
			}
			KeyCode code;
			if (Enum.TryParse(name, true, out code))
				return code;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}
}
