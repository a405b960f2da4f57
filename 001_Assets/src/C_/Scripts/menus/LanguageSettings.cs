/*
 * Keeps the current language as static short and long codes, loads and saves them through the
 * gamestate serializer, and applies the language's fonts to the UI labels. Load starts from the
 * system language and replaces it with saved codes where the platform allows custom selection. It
 * applies console overrides on its first run only, and falls back to enUS if the long code matches
 * no available language, before loading localization and fonts. LoadDefault applies the system
 * language and fonts only until Load has run once. Picking a language in the menu updates the
 * codes, reloads localization, saves, and relocalizes labels.
 */
using UnityEngine;

public class LanguageSettings : MonoBehaviour
{
    /// <summary>
    /// Set at the end of Load's first pass; after that, the console overrides are skipped and
    /// LoadDefault returns at once.
    /// </summary>
    private static bool m_isInitialized = false;

    // keys used for serialization
    public static string LANGUAGE_SHORTCODE = "LANGUAGE_SHORTCODE";
    public static string LANGUAGE_LONGCODE = "LANGUAGE_LONGCODE";

    /// <summary>
    /// Current codes; these values hold until SetDefaultLanguage or Load replaces them.
    /// </summary>
    private static string m_currentLanguageShortCode = "en";
    private static string m_currentLanguageLongCode = "enUS";

    public static void SetDefaultLanguage()
    {
        // Both codes come from the system language, replacing any earlier selection.
        m_currentLanguageLongCode = SystemLanguageUtils.GetSystemLanguageString();
        m_currentLanguageShortCode = SystemLanguageUtils.GetSystemLanguageShortString();
    }

    public static MIVIRO.Language GetLanguage()
    {
        MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
        System.Collections.Generic.List<MIVIRO.Language> languages = localization.GetAvailableLanguages();

        MIVIRO.Language retval = null;

        // Matches on the long code only. If several languages match, the last one wins; null is
        // returned when none matches.
        foreach (MIVIRO.Language l in languages)
        {
            if (l.m_longcode == m_currentLanguageLongCode)
            {
                retval = l;
            }
        }

        return retval;
    }

    private void Awake()
    {
        // The MenuPanel is fetched from this same GameObject, so this component must sit on the
        // panel.
        MenuPanel menu = GetComponent<MenuPanel>();
        menu.MenuReady += MenuReady;
    }

    private void OnDestroy()
    {
        MenuPanel menu = GetComponent<MenuPanel>();
        menu.MenuReady -= MenuReady;
    }

    public static void LoadDefault(UIManager ui)
    {
        // attempt to load default language
        if( m_isInitialized ) { return; }

        // Reached only before Load's first run; the UIManager passed in is handed to SetFont
        // instead of being looked up.
        SetDefaultLanguage();
        MIVIRO.Language lan = GetLanguage();
        SetFont( lan, ui );
    }

    // This is called by SerializationCode.cs
    public static void Load()
    {
        MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();

        SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
        if( manager == null )
        {
            Logging.LogError("[LanguageSettings] - SaveLoadManager is null.");
            return;
        }

        // The system language is the starting point, so any saved key that is missing leaves that
        // default in place.
        SetDefaultLanguage();

        // Each saved key is applied on its own, so the short code can be restored without the long
        // one, or the reverse.
        if (PlatformCaps.SupportsCustomLanguageSelection())
        {
            GamestateSerializer serializer = manager.GetSerializer();
            if (serializer == null)
            {
                // A missing serializer is logged but does not stop loading; the system language
                // stays in effect.
                Logging.LogError("GameSerializer was null when loading language settings");
            }
            else
            {
                if (serializer.HasKey(LANGUAGE_SHORTCODE))
                {
                    m_currentLanguageShortCode = serializer.LoadString(LANGUAGE_SHORTCODE);
                    Logging.Log("Language short code loaded from: " + m_currentLanguageShortCode);
                }

                if (serializer.HasKey(LANGUAGE_LONGCODE))
                {
                    m_currentLanguageLongCode = serializer.LoadString(LANGUAGE_LONGCODE);
                    Logging.Log("Language long code loaded from: " + m_currentLanguageLongCode);
                }
            }
        }

        // check to see if there's a debug language forced
        if ( !m_isInitialized )
        {
            DebugConsole console = Game.Acquire<DebugConsole>();
            if (console != null)
            {
                Variable v;
                // The console variables override the codes when non-empty, with double quotes
                // stripped, so "enUS" entered with quotes becomes enUS.
                if( console.GetConsoleVariable( "forceLanguage", out v ) && v.String != null && v.String.Length > 0 )
                {
                    m_currentLanguageLongCode = v.String.Replace("\"",string.Empty);
                    Logging.Log("Language long code forced to: " + m_currentLanguageLongCode);
                }
                if( console.GetConsoleVariable( "forceLanguageShort", out v ) && v.String != null && v.String.Length > 0 )
                {
                    m_currentLanguageShortCode = v.String.Replace("\"",string.Empty);
                    Logging.Log("Language short code forced to: " + m_currentLanguageShortCode);
                }
            }

            // Set even when there is no console, so the overrides are checked at most once.
            m_isInitialized = true;
        }

        // verify that this is a valid language code here - otherwise default to enUS
        System.Collections.Generic.List<MIVIRO.Language> languages = localization.GetAvailableLanguages();
        MIVIRO.Language currentLanguage = null;
        bool languageValid = false;
        // Only the long code is checked; the short code is not validated against it.
        foreach (MIVIRO.Language l in languages)
        {
            if (l.m_longcode == m_currentLanguageLongCode)
            {
                languageValid = true;
                currentLanguage = l;
            }
        }

        if( !languageValid )
        {
            Logging.LogWarning("Language settings are invalid. Defaulting to enUS.");
            // Both codes are reset together, but currentLanguage stays null, so SetFont below
            // changes no fonts in this case.
            m_currentLanguageLongCode = "enUS";
            m_currentLanguageShortCode = "en";
        }

        localization.Load(m_currentLanguageLongCode);
        // SetFont is called without a UIManager, so it acquires one itself.
        SetFont(currentLanguage);
    }

    private void MenuReady(MenuPanel p)
    {
    }

    /// <summary>
    /// Selecting applies the language immediately, then closes this panel with PopMenu(false).
    /// </summary>
    public void OnListSelected(MenuList list)
    {
        ConfirmSelection(list);
        GetComponent<MenuPanel>().PopMenu(false);
    }

    public void ConfirmSelection(MenuList list)
    {
        MenuList.MenuListOption option = list.Selected;
        // Options whose data object is not a language, or whose language has an empty name, are
        // ignored.
        if (option.m_dataObject is MIVIRO.Language)
        {
            MIVIRO.Language l = option.m_dataObject as MIVIRO.Language;
            if (l != null && !string.IsNullOrEmpty(l.m_name))
            {
                m_currentLanguageLongCode = l.m_longcode;
                m_currentLanguageShortCode = l.m_shortcode;
                SetFont(l);

                MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
                localization.Load(m_currentLanguageLongCode);

                // Saves right away; ApplySettings saves again after calling this method.
                Save();

                // update all labels, because some languages need to be uppercase
                UILabel[] labels = transform.root.GetComponentsInChildren<UILabel>();
                foreach (UILabel label in labels)
                {
                    // Only labels under this menu's root are handled here, while SetFont walks the
                    // UIManager's root, including inactive labels.
                    PlatformUtils.PlatformLocalize(label);
                }
            }
        }
    }

    private void Save()
    {
        // Logs and returns without writing if the manager or serializer is missing; otherwise both
        // codes are written and committed.
        SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
        if (manager == null)
        {
            Logging.LogError("[LanguageSettings] - SaveLoadManager is null.");
            return;
        }

        GamestateSerializer serializer = manager.GetSerializer();
        if (serializer == null)
        {
            Logging.LogError("[LanguageSettings] - GameSerializer was null when saving sound settings");
            return;
        }

        serializer.Save(LANGUAGE_SHORTCODE, m_currentLanguageShortCode);
        serializer.Save(LANGUAGE_LONGCODE, m_currentLanguageLongCode);
        serializer.Commit();
    }

    public bool ConfirmAnyChanges( MenuPanel p )
    {
        // The language list is expected at option index 0. Returns true only when the selection is
        // a named language whose codes differ from the current ones.
        MenuList list = p.GetMenuOption<MenuList>(0);
        MenuList.MenuListOption option = list.Selected;
        if (option.m_dataObject is MIVIRO.Language)
        {
            MIVIRO.Language l = option.m_dataObject as MIVIRO.Language;
            if (l != null && !string.IsNullOrEmpty(l.m_name))
            {
                if( m_currentLanguageLongCode != l.m_longcode ||
                    m_currentLanguageShortCode != l.m_shortcode)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void ApplySettings( MenuPanel p )
    {
        MenuList list = p.GetMenuOption<MenuList>(0);
        ConfirmSelection(list);
        Save();
    }

    /// <summary>
    /// Gives every UI label the language's bitmap or TrueType font and stores the fonts on the
    /// UIManager. Does nothing for a null language or one with no UI font name.
    /// </summary>
    public static void SetFont(MIVIRO.Language lan, UIManager ui = null)
    {
        if (lan != null && !string.IsNullOrEmpty(lan.m_fontUI))
        {
            if (ui == null)
            {
                ui = Game.AcquireComponent<UIManager>();
            }
            // Bitmap font resources are named as font name plus size: a UI font named X loads
            // Fonts/X50ptFont and Fonts/X35ptFont, and the subtitle font loads its 40pt resource.
            UIFont font50 = Resources.Load<UIFont>("Fonts/" + lan.m_fontUI + "50ptFont");
            UIFont font35 = Resources.Load<UIFont>("Fonts/" + lan.m_fontUI + "35ptFont");
            UIFont fontsub = Resources.Load<UIFont>("Fonts/" + lan.m_fontSubtitle + "40ptFont");

            Font ttfUI = FontSettings.GetTTF(lan.m_fontUI);
            // The small TrueType font is the same UI font as the large one.
            Font ttfUISmall = FontSettings.GetTTF(lan.m_fontUI);
            Font ttfSubtitle = FontSettings.GetTTF(lan.m_fontSubtitle);

            // Missing fonts are only logged; the affected labels then receive a null font.
            if( font50 == null )
            {
                Logging.LogError("Fonts/" + lan.m_fontUI + "50ptFont prefab could not be loaded");
            }
            if (font35 == null)
            {
                Logging.LogError("Fonts/" + lan.m_fontUI + "35ptFont prefab could not be loaded");
            }
            if (fontsub == null)
            {
                Logging.LogError("Fonts/" + lan.m_fontSubtitle + "40ptFont prefab could not be loaded");
            }

            // set all labels
            UILabel[] labels = ui.gameObject.transform.root.GetComponentsInChildren<UILabel>(true);
            foreach (UILabel label in labels)
            {
                FontSettings settings = label.GetComponent<FontSettings>();
                // Labels whose FontSettings has m_truetype set get a TrueType font by type and
                // lose their bitmap font. All others, including labels with no FontSettings, get a
                // bitmap font, with Normal or no settings mapping to the 50pt font.
                if (settings != null && settings.m_truetype == true)
                {
                    label.bitmapFont = null;
                    if (settings == null || settings.m_type == FontSettings.FontType.Normal)
                    {
                        label.trueTypeFont = ttfUI;
                    }
                    else if( settings.m_type == FontSettings.FontType.Subtitle )
                    {
                        label.trueTypeFont = ttfSubtitle;
                    }
                    else if (settings.m_type == FontSettings.FontType.UISmall)
                    {
                        label.trueTypeFont = ttfUISmall;
                    }
                }
                else
                {
                    label.trueTypeFont = null;
                    if (settings == null || settings.m_type == FontSettings.FontType.Normal)
                    {
                        label.bitmapFont = font50;
                    }
                    else if (settings.m_type == FontSettings.FontType.Subtitle)
                    {
                        label.bitmapFont = fontsub;
                    }
                    else if (settings.m_type == FontSettings.FontType.UISmall)
                    {
                        label.bitmapFont = font35;
                    }
                }

                // LocalizeUpperCase components refresh after the font swap.
                LocalizeUpperCase upper = label.GetComponent<LocalizeUpperCase>();
                if (upper != null)
                {
                    upper.UpdateLanguage();
                }
            }

            // store the new fonts
            ui.m_fontUILarge = font50;
            ui.m_fontUISmall = font35;
            ui.m_fontSubtitle = fontsub;
            ui.m_fontTtfUI = ttfUI;
            ui.m_fontTtfSubtitle = ttfSubtitle;
        }
    }
}
