/*
 * Maps Application.systemLanguage to a short language code and a longer language-plus-region
 * string. Both methods list the same fourteen languages, and any other language, English included,
 * gets the English fallback.
 */
using System;
using UnityEngine;

public class SystemLanguageUtils
{
    public SystemLanguageUtils()
    {
    }

    public static String GetSystemLanguageShortString()
    {
        // Reads the operating system language that Unity reports; no in-game setting is consulted
        // here.
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Danish:
                return "da";
            case SystemLanguage.Dutch:
                return "nl";
            case SystemLanguage.Finnish:
                return "fi";
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.German:
                return "de";
            case SystemLanguage.Italian:
                return "it";
            case SystemLanguage.Japanese:
                return "jp";
            case SystemLanguage.Korean:
                return "kr";
            case SystemLanguage.Norwegian:
                return "no";
            case SystemLanguage.Polish:
                return "pl";
            case SystemLanguage.Portuguese:
                return "pt";
            case SystemLanguage.Russian:
                return "ru";
            case SystemLanguage.Spanish:
                return "es";
            case SystemLanguage.Swedish:
                return "sv";
        }
    
        // Fallback for English, Unknown and every language without a case above; for example,
        // Chinese returns en.
        return "en";
    }

    /// <summary>
    /// Returns four letters, language then region with no separator; for example, German gives deDE
    /// and Portuguese gives ptBR.
    /// </summary>
    public static String GetSystemLanguageString()
    {
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Danish:
                return "daDA";
            case SystemLanguage.Dutch:
                return "nlNL";
            case SystemLanguage.Finnish:
                return "fiFI";
            case SystemLanguage.French:
                return "frFR";
            case SystemLanguage.German:
                return "deDE";
            case SystemLanguage.Italian:
                return "itIT";
            case SystemLanguage.Japanese:
                return "jaJP";
            case SystemLanguage.Korean:
                return "koKR";
            case SystemLanguage.Norwegian:
                return "noNO";
            case SystemLanguage.Polish:
                return "plPL";
            case SystemLanguage.Portuguese:
                return "ptBR";
            case SystemLanguage.Russian:
                return "ruRU";
            case SystemLanguage.Spanish:
                return "esES";
            case SystemLanguage.Swedish:
                return "svSV";
        }

        // Same fallback set as the short form: every language without a case above returns enUS.
        return "enUS";
    }
}
