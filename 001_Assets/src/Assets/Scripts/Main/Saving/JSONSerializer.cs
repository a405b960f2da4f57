/*
 * Reads and writes the profile file as JSON text XOR-ed with a fixed key. Load remembers the path
 * for later Commit and Delete calls and clears the values first, so a missing or corrupt file
 * leaves an empty profile. Read and write failures are reported through SystemNotifier rather than
 * thrown.
 */
using System.IO;
using UnityEngine;

// Keeps the profile in a file: the JSON text of the values, XOR-ed with
// s_encryptKey and written as ASCII bytes (LocalOnlineService makes the same
// file from a plain profile).
public class JSONSerializer : GamestateSerializer
{
    public static string s_encryptKey = "GirlAndFoxProfile";

    private string m_path = FilePaths.EncryptedProfilePath;

    public override string GetName()
    {
        return "JSONSerializer";
    }

    public override void Load(string path)
    {
        m_path = path;
        m_values.Clear();

        if (!File.Exists(path))
        {
            Logging.Log("[JSONSerializer] - no profile at " + path + ", starting a new one");
            return;
        }

        // The same XOR with the same key undoes the transform Commit applies before writing.
        string text = StringUtils.TransformXor(FileSystem.LoadText(path), s_encryptKey);
        if (!FromJSON(text))
        {
            Logging.LogError("[JSONSerializer] - the profile " + path + " is corrupt");
            SystemNotifier.Instance.Notify(SystemConstants.ProfileLoadFailedCorrupt, 0, null);
        }
    }

    public override void Commit()
    {
        // FileMode.Create truncates an existing file; only an IOException is caught, and it is
        // reported as a lack of free space.
        byte[] encBytes = StringUtils.StringToASCIIBytes(StringUtils.TransformXor(ToJSON(), s_encryptKey));
        try
        {
            using (FileStream fileStream = new FileStream(m_path, FileMode.Create))
            {
                fileStream.Write(encBytes, 0, encBytes.Length);
            }
        }
        catch (IOException e)
        {
            Logging.LogError("[JSONSerializer] - could not write the profile " + m_path + ": " + e.Message);
            SystemNotifier.Instance.Notify(SystemConstants.ProfileSaveFailedNoFreeSpace, 0, null);
        }
    }

    public override void Delete()
    {
        // The values in memory are cleared even when no file exists at the path.
        m_values.Clear();
        if (File.Exists(m_path))
        {
            File.Delete(m_path);
        }
    }
}
