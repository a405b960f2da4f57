using System.IO;
using UnityEngine;

/// <summary>
/// Reads the game's text files
/// </summary>
public static class FileSystem
{
	/// <summary>
	/// The text of a Resources text asset ("Data/ZoneDefs.txt" loads Resources "Data/ZoneDefs").
	/// A rooted path is read from disk instead (the input override files under StreamingAssets).
	/// Empty string and an error in the log when it is missing.
	/// </summary>
	public static string LoadResourceText(string filename)
	{
		if (Path.IsPathRooted(filename))
		{
			return LoadText(filename);
		}

		string resourceName = filename;
		if (Path.HasExtension(resourceName))
		{
			resourceName = resourceName.Substring(0, resourceName.Length - Path.GetExtension(resourceName).Length);
		}

		TextAsset asset = Resources.Load(resourceName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Logging.LogError("FileSystem.LoadResourceText - resource not found: " + resourceName);
			return string.Empty;
		}
		return asset.text;
	}

	/// <summary>
	/// The text of a file on disk; empty string and an error in the log when it cannot be read
	/// </summary>
	public static string LoadText(string path)
	{
		try
		{
			return File.ReadAllText(path);
		}
		catch (System.Exception e)
		{
			Logging.LogError("FileSystem.LoadText - could not read " + path + ": " + e.Message);
			return string.Empty;
		}
	}
}
