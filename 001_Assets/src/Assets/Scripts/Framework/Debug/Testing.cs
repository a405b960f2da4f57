using System.IO;
using UnityEngine;

/// <summary>
/// Test log: one line per logged event, in a file under the persistent data path.
/// </summary>
public class Testing
{
	public const string LOG_FILENAME = "TestLog.txt";

	private static string s_logPath;

	public static string LogPath
	{
		get { return s_logPath; }
	}

	/// <summary>
	/// Starts a new, empty test log.
	/// </summary>
	public static void CreateLog()
	{
		s_logPath = Path.Combine(Application.persistentDataPath, LOG_FILENAME);
		File.WriteAllText(s_logPath, string.Empty);
	}

	public static void Log(string message)
	{
		if (s_logPath == null)
			CreateLog();

		File.AppendAllText(s_logPath, Time.realtimeSinceStartup.ToString("F3", System.Globalization.CultureInfo.InvariantCulture) + ", " + message + "\n");
	}
}
