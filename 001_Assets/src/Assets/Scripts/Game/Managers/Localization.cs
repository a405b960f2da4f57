using UnityEngine;
using System.Collections.Generic;

namespace MIVIRO
{
	/// <summary>
	/// Key to text table loaded from one JSON file per language. A missing key returns the key
	/// itself.
	/// </summary>
	public class Localization : GameSystem
	{
		private bool				m_initialized				= false;										// Is the localization database loaded?
		private List<Language>		m_availableLanguages		= new List<Language>();							// Languages we can actually use
		private Dictionary<string,string>	m_localization = new Dictionary<string,string>();
		private string				m_currentLang				= "null";										// By default nothing is set

		private string				m_attemptedLang				= "null";										// The attempted load

		// We must have a default localization
		public Localization()
		{
			// Attempt to load the default localization database
			if(LoadDefault() == false)
			{
				Logging.LogError("Localization DB failed to initialize.");	
			}
		}

		public List<Language> GetAvailableLanguages()
		{
			// Load the available languages if not
			if(m_availableLanguages.Count == 0)
			{
				AvailableLanguageLoad();
			}

			// Return it
			return m_availableLanguages;
		}

		public string CurrentLanguage
		{
			get
			{
				return m_currentLang;
			}
			// Assignments are ignored; use Load to change language.
			set
			{
				// Can't do it this way
			}
		}

		public bool Initialized
		{
			get
			{
				return m_initialized;
			}
			set
			{
				// We can't set
			}
		}

		public bool LoadDefault()
		{
			return Load(SystemLanguageUtils.GetSystemLanguageString());
		}

		private void ResetLocalizationDatabase()
		{
			m_localization.Clear();
			m_currentLang = "null";
			m_initialized = false;
		}

		private string GetLocalizationFilename(string name)
		{
			return FilePaths.LocalizationPath + FilePaths.LocalizationFilenamePrefix + name + ".txt";
		}

		// Some hacked character tagging
		private string ConvertFromJSONString(string str)
		{
			return str;
		}

		public void DataFileRead()
		{
			// The reset also sets m_currentLang to "null", so the assignment below must come after
			// it.
			ResetLocalizationDatabase();
			m_currentLang = m_attemptedLang;
			m_initialized = true;
		}

		public void HandleJSONObject(JSONObject obj)
		{
			string key = JSONUtil.GetString(obj, "KEY", string.Empty);
			string value = ConvertFromJSONString(JSONUtil.GetString(obj, "VALUE", string.Empty));
			
			// The first value for a key wins, and later duplicates are dropped with a warning.
			if(m_localization.ContainsKey(key))
			{
				Logging.LogWarning(key + " already exists in localization map ( original=" + value + " new=" + m_localization[key] + ")");
				return;
			}
			
			m_localization.Add(key, value);
		}

		public bool Load(string lang)
		{
			// Completely flush playerprefs, just in case
			if(PlatformCaps.SupportsPlayerPrefs())
			{
				PlayerPrefs.Save();
			}

			// No null languages allowed
			if(string.IsNullOrEmpty(lang))
			{
				// A null or empty request falls back to "enUS".
				lang = "enUS";
			}

			// Get debug console
			DebugConsole dbc = Game.Acquire<DebugConsole>();

			// Check to see if we want a different localization
			Variable newForceLangVar;
			// A non-empty forceLanguage console variable overrides even an explicit request.
			// Quotes are stripped, so "jaJP" in quotes becomes jaJP.
			if(dbc != null && dbc.GetConsoleVariable("forceLanguage", out newForceLangVar))
			{
				// If it has a string
				if(newForceLangVar.String != null && newForceLangVar.String.Length > 0)
				{
					// Remove quotes!
					lang = newForceLangVar.String.Replace("\"", string.Empty);
				}
			}
			
			// Set the attempted language
			m_attemptedLang = lang;

			// Now read it
			JSONFile locFile = new JSONFile();
			// For example, "enUS" maps to LocalizationPath + LocalizationFilenamePrefix +
			// "enUS.txt".
			string filePath = GetLocalizationFilename(lang);
			bool success = locFile.Load(filePath, DataFileRead, HandleJSONObject);
			// The table is handed to the global Localization class only when the file loaded.
			if(success == true) 
			{
				// Set!
				global::Localization.Set(lang, m_localization);
			}
			else
			{
				Logging.LogError("Error loading localization file: " + filePath);
			}

			// Success!
			return success;
		}

		public bool Save(string filename, string[] keys, string[] values)
		{
			// Generate the string
			string fullPath = GetLocalizationFilename(filename);

			// Logging
			Logging.Log("Saving " + fullPath, false);

			// Save to json file
			int keysN = keys.Length;
			int valuesN = values.Length;
			// With zero keys nothing is written and false is returned.
			if(keysN < 1)
			{
				return false;
			}

			// Save these strings to a json file
			JSONFile locFile = new JSONFile();
			for(int i = 0; i < keysN; i++)
			{
				JSONObject obj = locFile.CreateEntry();
				obj.AddField("KEY", keys[i]);
				// Missing values are padded with "???" and surplus values are ignored. For
				// example, 3 keys and 2 values give the third key "???".
				if(i < valuesN)
				{
					obj.AddField("VALUE", values[i]);
				}
				else
				{
					obj.AddField("VALUE", "???");
				}
			}

			// Save that file
			return locFile.Save(fullPath);
		}

		// Get the translated string
		public string GetString(string key)
		{
			// If we don't have it
			if(m_localization.ContainsKey(key) == false)
			{
				return key;
			}

			return m_localization[key];
		}

		// Does the string exist?
		public bool StringExists(string key)
		{
			return m_localization.ContainsKey(key);
		}

		// Test English?
		public void TestEnglish()
		{
			Load("enUS");
			Logging.Log("Test Lookup ID_HELLO: " + GetString("ID_HELLO"), false);
		}
		public void TestJapanese()
		{
			Load("jaJP");
			Logging.Log("Test Lookup ID_HELLO: " + GetString("ID_HELLO"), false);
		}

		public void AvailableLanguageDataFileRead()
		{
			// Clear it
			m_availableLanguages.Clear();
		}
		
		public void HandleAvailableLanguageJSONObject(JSONObject obj)
		{
			Language newLang = new Language();
			newLang.m_name = JSONUtil.GetString(obj, "TITLE", string.Empty);
			newLang.m_shortcode = JSONUtil.GetString(obj, "SHORTCODE", string.Empty);
			newLang.m_longcode = JSONUtil.GetString(obj, "LONGCODE", string.Empty);
			newLang.m_key = JSONUtil.GetString(obj, "KEY", string.Empty);
			newLang.m_fontUI = JSONUtil.GetString(obj, "UI_FONT", string.Empty);
			newLang.m_fontSubtitle = JSONUtil.GetString(obj, "SUBTITLE_FONT", string.Empty);

			m_availableLanguages.Add(newLang);	
		}
		
		public bool AvailableLanguageLoad()
		{
			JSONFile theFile = new JSONFile();
			return theFile.Load(FilePaths.AvailableLanguagesPath, AvailableLanguageDataFileRead, HandleAvailableLanguageJSONObject);
		}
	}
}
