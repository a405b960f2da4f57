using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// KeyCode helpers: names shown to the player, names read from the input config files,
/// and the mapping of a numbered joystick's buttons to the "any joystick" buttons.
/// </summary>
public class KeyCodeUtils
{
    private const int JoystickButtonCount = 20;

    private static Dictionary<string, KeyCode> s_keyCodeNames;

    /// <summary>
    /// The name of a key as shown in the menus.
    /// </summary>
    public static string GetKeyFriendlyName(KeyCode code)
    {
        return GetKeyFriendlyName(code, false);
    }

    /// <summary>
    /// The name of a key as shown in the menus; the short form fits on a key glyph.
    /// </summary>
    public static string GetKeyFriendlyName(KeyCode code, bool shortName)
    {
        if (code >= KeyCode.Alpha0 && code <= KeyCode.Alpha9)
        {
            return ((int)(code - KeyCode.Alpha0)).ToString();
        }

        if (code >= KeyCode.A && code <= KeyCode.Z)
        {
            return ((char)('A' + (code - KeyCode.A))).ToString();
        }

        if (code >= KeyCode.Keypad0 && code <= KeyCode.Keypad9)
        {
            return (shortName ? "Num" : "Num ") + (int)(code - KeyCode.Keypad0);
        }

        if (code >= KeyCode.JoystickButton0 && code <= KeyCode.Joystick4Button19)
        {
            int button = (int)(ConvertJoystickKeyCodeToAnyJoystickKeyCode(code) - KeyCode.JoystickButton0);
            return (shortName ? "B" : "Button ") + button;
        }

        switch (code)
        {
            case KeyCode.None: return string.Empty;
            case KeyCode.Backspace: return shortName ? "Bksp" : "Backspace";
            case KeyCode.Return: return "Enter";
            case KeyCode.Escape: return shortName ? "Esc" : "Escape";
            case KeyCode.Space: return shortName ? "Space" : "Spacebar";
            case KeyCode.Delete: return shortName ? "Del" : "Delete";
            case KeyCode.Insert: return shortName ? "Ins" : "Insert";
            case KeyCode.PageUp: return shortName ? "PgUp" : "Page Up";
            case KeyCode.PageDown: return shortName ? "PgDn" : "Page Down";
            case KeyCode.UpArrow: return shortName ? "Up" : "Up Arrow";
            case KeyCode.DownArrow: return shortName ? "Down" : "Down Arrow";
            case KeyCode.LeftArrow: return shortName ? "Left" : "Left Arrow";
            case KeyCode.RightArrow: return shortName ? "Right" : "Right Arrow";
            case KeyCode.LeftShift: return shortName ? "LShift" : "Left Shift";
            case KeyCode.RightShift: return shortName ? "RShift" : "Right Shift";
            case KeyCode.LeftControl: return shortName ? "LCtrl" : "Left Ctrl";
            case KeyCode.RightControl: return shortName ? "RCtrl" : "Right Ctrl";
            case KeyCode.LeftAlt: return shortName ? "LAlt" : "Left Alt";
            case KeyCode.RightAlt: return shortName ? "RAlt" : "Right Alt";
            case KeyCode.CapsLock: return shortName ? "Caps" : "Caps Lock";
            case KeyCode.KeypadPeriod: return shortName ? "Num." : "Num .";
            case KeyCode.KeypadDivide: return shortName ? "Num/" : "Num /";
            case KeyCode.KeypadMultiply: return shortName ? "Num*" : "Num *";
            case KeyCode.KeypadMinus: return shortName ? "Num-" : "Num -";
            case KeyCode.KeypadPlus: return shortName ? "Num+" : "Num +";
            case KeyCode.KeypadEnter: return shortName ? "NumEnter" : "Num Enter";
            case KeyCode.Comma: return ",";
            case KeyCode.Period: return ".";
            case KeyCode.Slash: return "/";
            case KeyCode.Backslash: return "\\";
            case KeyCode.Semicolon: return ";";
            case KeyCode.Quote: return "'";
            case KeyCode.BackQuote: return "`";
            case KeyCode.Minus: return "-";
            case KeyCode.Equals: return "=";
            case KeyCode.LeftBracket: return "[";
            case KeyCode.RightBracket: return "]";
            case KeyCode.Mouse0: return shortName ? "LMB" : "Left Mouse Button";
            case KeyCode.Mouse1: return shortName ? "RMB" : "Right Mouse Button";
            case KeyCode.Mouse2: return shortName ? "MMB" : "Middle Mouse Button";
        }

        // F1, Tab, Home...: the enum name, with spaces between its words for the long form
        string name = code.ToString();
        if (shortName)
        {
            return name;
        }

        string result = string.Empty;
        for (int i = 0; i < name.Length; ++i)
        {
            if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1]))
            {
                result += " ";
            }
            result += name[i];
        }
        return result;
    }

    /// <summary>
    /// Converts a key name as written in the input config files (the KeyCode name, case insensitive) to the KeyCode.
    /// Returns KeyCode.None for an unknown name.
    /// </summary>
    public static KeyCode ConvertStringToKeyCode(string name)
    {
        if (s_keyCodeNames == null)
        {
            s_keyCodeNames = new Dictionary<string, KeyCode>();
            foreach (string keyName in Enum.GetNames(typeof(KeyCode)))
            {
                s_keyCodeNames[keyName.ToLower()] = (KeyCode)Enum.Parse(typeof(KeyCode), keyName);
            }
        }

        if (string.IsNullOrEmpty(name))
        {
            return KeyCode.None;
        }

        KeyCode result;
        if (s_keyCodeNames.TryGetValue(name.Trim().ToLower(), out result))
        {
            return result;
        }

        return KeyCode.None;
    }

    /// <summary>
    /// Maps a button of a numbered joystick (Joystick2Button3) to the same button of any joystick (JoystickButton3),
    /// so that one set of bindings serves every controller. Other keys are returned unchanged.
    /// </summary>
    public static KeyCode ConvertJoystickKeyCodeToAnyJoystickKeyCode(KeyCode code)
    {
        if (code < KeyCode.Joystick1Button0 || code > KeyCode.Joystick4Button19)
        {
            return code;
        }

        int button = (int)(code - KeyCode.Joystick1Button0) % JoystickButtonCount;
        return KeyCode.JoystickButton0 + button;
    }
}
