/*
 * Holds definitions in insertion order, fills them from a JSON resource and writes them to a file.
 * The filename constructor runs Load at once, so a subclass's Load override is the one called.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// ------------------------------------------------------------
// DefList
// The definitions of one data file. The base list reads and writes
// records {"id":"<int>", "name":...}; the lists of richer definitions
// override Load and Save.
// ------------------------------------------------------------
public class DefList
{
    protected List<Def> m_defs = new List<Def>();

    public DefList() { }

    public DefList(string filename)
    {
        Load(filename);
    }

    public void Reset()
    {
        m_defs.Clear();
    }

    public void AddDef(Def def)
    {
        m_defs.Add(def);
    }

    /// <summary>
    /// This is a linear scan, so with duplicate ids the first one added wins, and it returns null
    /// when none matches.
    /// </summary>
    public Def FindByID(int id)
    {
        for (int i = 0; i < m_defs.Count; ++i)
        {
            if (m_defs[i].ID == id)
            {
                return m_defs[i];
            }
        }
        return null;
    }

    public virtual bool Load(string filename)
    {
        string json_string = FileSystem.LoadResourceText(filename);
        // Empty text returns false before Reset, so the current definitions stay.
        if (json_string.Length == 0)
        {
            return false;
        }

        // Reset runs before the type check below, so text that is not a JSON object leaves the
        // list empty.
        Reset();

        JSONObject json = new JSONObject(json_string);
        if (json.type != JSONObject.Type.OBJECT)
        {
            Logging.LogError("[DefList] - " + filename + " is not a JSON object");
            return false;
        }

        for (int i = 0; i < json.list.Count; ++i)
        {
            JSONObject entry = json.list[i];
            // Only object values count as records; their keys are never read, and other values are
            // skipped.
            if (entry.type != JSONObject.Type.OBJECT)
            {
                continue;
            }

            // A missing id reaches StringToInteger as an empty string, with Def.DefaultValue (-1)
            // as its fallback.
            int id = StringUtils.StringToInteger(JSONUtil.GetString(entry, "id", string.Empty), Def.DefaultValue);
            string name = JSONUtil.GetString(entry, "name", string.Empty);
            AddDef(new Def(id, name));
        }

        return true;
    }

    public virtual bool Save(string filename)
    {
        JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
        foreach (Def def in m_defs)
        {
            JSONObject entry = new JSONObject(JSONObject.Type.OBJECT);
            entry.AddField("id", def.ID.ToString());
            entry.AddField("name", def.Name);
            // Every record goes under the same key, "entry"; Load reads records by position, not
            // by key.
            obj.AddField("entry", entry);
        }

        // The path is used as given rather than as a resource like Load's, and the writer is
        // disposed even if Write throws.
        using (StreamWriter writer = new StreamWriter(filename))
        {
            writer.Write(obj.Print(true));
        }
        return true;
    }
}
