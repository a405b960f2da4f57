using UnityEngine;

/// <summary>
/// Where the game's data and user files are.
/// Names without a root are Resources text assets (read with FileSystem.LoadResourceText, extension dropped),
/// the others are files on disk: the shipped ones under StreamingAssets, the user's under the persistent data path.
/// </summary>
public static class FilePaths
{
	// ----- Resources text assets -----

	public static string DamageDefsFilename { get { return "Data/DamageDefs.txt"; } }
	public static string ZoneDefsFilename { get { return "Data/ZoneDefs.txt"; } }
	public static string InsightsFilename { get { return "Data/Insights.txt"; } }
	public static string VariableDBPath { get { return "Data/VariableDB.txt"; } }
	public static string ControllerProfileFilename { get { return "Data/ControllerProfiles.txt"; } }
	public static string InputOverridesManifestFilename { get { return "Data/InputOverrides.txt"; } }
	public static string AvailableLanguagesPath { get { return "Localization/AvailableLanguages.txt"; } }

	/// <summary>
	/// A language file is LocalizationPath + LocalizationFilenamePrefix + long code + ".txt"
	/// </summary>
	public static string LocalizationPath { get { return "Localization/"; } }
	public static string LocalizationFilenamePrefix { get { return "Localization_"; } }

	// ----- shipped files on disk -----

	/// <summary>
	/// Default key bindings, a console script
	/// </summary>
	public static string InputConfigFilename { get { return Application.streamingAssetsPath + "/InputConfig.cfg"; } }
	public static string DlcManifestPath { get { return Application.streamingAssetsPath + "/DLC/DlcManifest.json"; } }

	/// <summary>
	/// Url of the DLC asset bundle folder, for WWW
	/// </summary>
	public static string DlcAssetBundlePath { get { return "file://" + Application.streamingAssetsPath + "/DLC"; } }

	// ----- user files -----

	public static string PersistentDataPath { get { return Application.persistentDataPath; } }

	/// <summary>
	/// User key bindings, kept in PersistentDataPath
	/// </summary>
	public static string KeyBindingsFileName { get { return "KeyBindings.cfg"; } }
	public static string DefaultProfilePath { get { return PersistentDataPath + "/Profile.txt"; } }
	public static string EncryptedProfilePath { get { return PersistentDataPath + "/Profile.dat"; } }
	public static string DataLoggerPath { get { return PersistentDataPath + "/DataLog.txt"; } }
}
