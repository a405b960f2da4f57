using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Puts the player's own buttons into the localized strings.
/// The strings name the controller buttons with placeholders, "xb1-A", "xb1-Y", "xb1-SPECIAL"... (the Xbox One
/// button names), and keys with "pc-esc"... A keyboard player gets the keys bound to the button's action,
/// a controller player the platform's button.
/// </summary>
public class PlatformUtils
{
    /// <summary>
    /// Matches a whole-word xb1 or pc prefix, a dash, then letters or digits. In "Press xb1-A" the
    /// groups are "xb1" and "A", while "axb1-A" does not match.
    /// </summary>
    private static readonly Regex s_placeholder = new Regex(@"\b(xb1|pc)-([A-Za-z0-9]+)");

    // Label without a key -> (its text with the original placeholders, the text it was given from it).
    private static readonly Dictionary<UILabel, KeyValuePair<string, string>> s_keylessTexts = new Dictionary<UILabel, KeyValuePair<string, string>>();

    /// <summary>
    /// Alternative controller layout: confirm and cancel change buttons (A and B).
    /// </summary>
    public static bool UseAltMap
    {
        get;
        set;
    }

    public static void PlatformLocalize(UILabel label)
    {
        PlatformLocalize(label, false);
    }

    /// <summary>
    /// Localizes the label again from its key (for the current language and input device),
    /// or, for a label without a key, replaces the button placeholders of its text.
    /// </summary>
    public static void PlatformLocalize(UILabel label, bool forceGamepad)
    {
        LocalizeUpperCase localizeUpperCase = label.GetComponent<LocalizeUpperCase>();
        // The localizers are tried in order and the first one with a key wins. Only a keyless
        // label falls back to rewriting its own text.
        if (localizeUpperCase != null && !string.IsNullOrEmpty(localizeUpperCase.m_localizationKey))
        {
            localizeUpperCase.Localize(localizeUpperCase.m_localizationKey, localizeUpperCase.m_prefix, forceGamepad);
            return;
        }

        UILocalize localize = label.GetComponent<UILocalize>();
        if (localize != null && !string.IsNullOrEmpty(localize.key))
        {
            // Localized again from the key each time, so placeholders are always replaced in the
            // source string, never in text that was already replaced.
            label.text = PlatformizeString(Localization.Get(localize.key), false, forceGamepad);
            return;
        }

        // Text that has changed since the last call is taken as a new source.
        string source = label.text;
        KeyValuePair<string, string> known;
        // If the label still shows last call's output, this starts again from the text with
        // placeholders. Rewriting that output would swap A and B a second time under UseAltMap,
        // and key names like "[...]" never match again after a switch to a controller.
        if (s_keylessTexts.TryGetValue(label, out known) && known.Value == source)
        {
            source = known.Key;
        }
        label.text = PlatformizeString(source, false, forceGamepad);
        s_keylessTexts[label] = new KeyValuePair<string, string>(source, label.text);
    }

    /// <summary>
    /// Replaces the button placeholders of a (localized) string with the names of the player's buttons:
    /// the master player's, or player 2's when asked and present. forceGamepad names the controller buttons
    /// whatever the device.
    /// </summary>
    public static string PlatformizeString(string text, bool useSecondaryDevice, bool forceGamepad = false)
    {
        // Null or empty text is returned as it is.
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        InputDevice device = GetDevice(useSecondaryDevice);
        // With forceGamepad, keyboard players see controller button names too.
        bool keyboard = !forceGamepad && IsKeyboard(device);

        return s_placeholder.Replace(text, delegate(Match match)
        {
            string name = ReplacePlaceholder(match.Groups[1].Value, match.Groups[2].Value, device, keyboard);
            // A placeholder with no replacement, such as an unknown key or an unbound action,
            // stays as written.
            return name ?? match.Value;
        });
    }

    /// <summary>
    /// Before localization: the key of the keyboard version of a string ("UI.Foo" -> "UI.PC.Foo")
    /// when the player is on the keyboard and the string exists, else the key itself.
    /// </summary>
    public static string PrePlatformizeString(string key, bool useSecondaryDevice)
    {
        if (string.IsNullOrEmpty(key))
        {
            return key;
        }

        if (!IsKeyboard(GetDevice(useSecondaryDevice)))
        {
            return key;
        }

        int dot = key.IndexOf('.');
        // Inserts "PC." after the first dot only, so "UI.Menu.Foo" becomes "UI.PC.Menu.Foo". A key
        // with no dot gets "PC." in front.
        string pcKey = (dot < 0) ? "PC." + key : key.Substring(0, dot + 1) + "PC." + key.Substring(dot + 1);

        MIVIRO.Localization loc = Game.Acquire<MIVIRO.Localization>();
        // Without a localization service or the PC string, the plain key is kept.
        if (loc != null && loc.StringExists(pcKey))
        {
            return pcKey;
        }

        return key;
    }

    private static InputDevice GetDevice(bool useSecondaryDevice)
    {
        // Falls back to the master device when player 2 was not asked for or has no device.
        InputDevice device = useSecondaryDevice ? InputSystem.SecondaryInputDevice : null;
        if (device == null)
        {
            device = InputSystem.MasterInputDevice;
        }
        return device;
    }

    // Before any device has joined, a computer prompts with the keys.
    private static bool IsKeyboard(InputDevice device)
    {
        if (device != null)
        {
            // A joined device decides by its type, whatever the platform.
            return device is MouseAndKeyboardInputDevice;
        }

        // With no device, only the desktop players and editors listed here count as keyboard.
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.LinuxPlayer:
                return true;
        }
        return false;
    }

    // The text for one placeholder, or null to leave it as it is.
    private static string ReplacePlaceholder(string prefix, string name, InputDevice device, bool keyboard)
    {
        if (prefix == "pc")
        {
            // "esc" is matched in any case and mapped to Escape directly. A name KeyCodeUtils
            // cannot convert gives KeyCode.None, and the placeholder is left.
            KeyCode key = (name.ToLower() == "esc") ? KeyCode.Escape : KeyCodeUtils.ConvertStringToKeyCode(name);
            if (key == KeyCode.None)
            {
                return null;
            }
            return "[" + KeyCodeUtils.GetKeyFriendlyName(key, true) + "]";
        }

        // Upper-cased so that "xb1-a" and "xb1-A" name the same button.
        string button = name.ToUpper();
        if (keyboard)
        {
            // On the keyboard a button is shown as the primary key of its action, so "xb1-A"
            // becomes the key bound to Jump.
            KeyCode key = FindKeyCode(device, GetButtonAction(button));
            if (key == KeyCode.None)
            {
                return null;
            }
            return "[" + KeyCodeUtils.GetKeyFriendlyName(key, true) + "]";
        }

        // Only controller names swap. On the keyboard, A still shows the Jump key.
        if (UseAltMap)
        {
            if (button == "A")
            {
                button = "B";
            }
            else if (button == "B")
            {
                button = "A";
            }
        }

        // Buttons not listed here fall through to their xb1 name on PS3 as well.
        if (Application.platform == RuntimePlatform.PS3)
        {
            switch (button)
            {
                case "A": return "ps3-CROSS";
                case "B": return "ps3-CIRCLE";
                case "X": return "ps3-SQUARE";
                case "Y": return "ps3-TRIANGLE";
                case "SPECIAL": return "ps3-SELECT";
                case "MENU": return "ps3-START";
            }
        }

        // The result is again an xb1 placeholder that the pattern would match, which is why
        // keyless labels keep their source text.
        return "xb1-" + button;
    }

    // The action the game gives to each controller button.
    private static InputAction.Action GetButtonAction(string button)
    {
        // Any other button maps to None, which leaves its placeholder unreplaced.
        switch (button)
        {
            case "A": return InputAction.Action.Jump;
            case "B": return InputAction.Action.Special;
            case "X": return InputAction.Action.Interact;
            case "Y": return InputAction.Action.Toggle;
            case "SPECIAL": return InputAction.Action.Insight;
            case "MENU": return InputAction.Action.Pause;
        }
        return InputAction.Action.None;
    }

    private static KeyCode FindKeyCode(InputDevice device, InputAction.Action action)
    {
        if (action == InputAction.Action.None)
        {
            return KeyCode.None;
        }

        if (device != null)
        {
            return device.FindPrimaryKeyCode(action);
        }

        // Before any device has joined, the input interface's primary bindings are read. Without
        // an input system, no key is found.
        InputSystem inputSystem = Game.Acquire<InputSystem>();
        if (inputSystem == null || inputSystem.InputInterface == null)
        {
            return KeyCode.None;
        }
        return inputSystem.InputInterface.Bindings.FindKeyCode(InputPrefs.Bindset.BIND_PRIMARY, action);
    }
}
