namespace MIVIRO
{
    // languages supported and the shortcodes associated with each one.
    // the shortcode is the code used to identify localization files.
    public class Language {
    
        public string m_name;           // name of language
        public string m_shortcode;      // ISO 639-1 language code
        public string m_longcode;       // ISO 3166-1 alpha-2
        public string m_key;            // unique identifier in player prefs
        public string m_fontUI;         // proper font for UI display
        public string m_fontSubtitle;   // proper font for subtitles

        /// <summary>
        /// Every field starts null until assigned after construction.
        /// </summary>
        public Language() {}
    }
}
