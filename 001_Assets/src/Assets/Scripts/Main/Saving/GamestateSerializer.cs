using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The key/value store of the user's profile: settings, unlocked chapters,
// save slots and play time. Values are kept as text, so a key saved as one
// type can be read back as another (a float saved and read as a string).
// Save and DeleteKey change the values in memory; Commit writes them to the
// platform's storage, Load(path) reads them back from it.
public abstract class GamestateSerializer
{
    protected Dictionary<string, string> m_values = new Dictionary<string, string>();

    public abstract string GetName();

    // Reads the stored profile at path, replacing the values in memory
    public abstract void Load(string path);

    // Writes the values in memory to the storage
    public abstract void Commit();

    // Removes the stored profile and the values in memory
    public abstract void Delete();

    // Called every frame by the user profile
    public virtual void Update()
    {
    }

    // Forgets every value (the storage keeps them until the next Commit)
    public void Reset()
    {
        m_values.Clear();
    }

    public bool HasKey(string key)
    {
        return m_values.ContainsKey(key);
    }

    public void DeleteKey(string key)
    {
        m_values.Remove(key);
    }

    public bool HasSaveSlot(int slot)
    {
        return HasKey(SaveLoadManager.SAVESLOT_INDEX + slot);
    }

    public void Save(string key, bool value)
    {
        m_values[key] = value ? "1" : "0";
    }

    public void Save(string key, int value)
    {
        m_values[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public void Save(string key, float value)
    {
        m_values[key] = value.ToString("R", CultureInfo.InvariantCulture);
    }

    public void Save(string key, string value)
    {
        m_values[key] = value;
    }

    // null when the key is not there
    public string LoadString(string key)
    {
        string value;
        if (m_values.TryGetValue(key, out value))
        {
            return value;
        }
        return null;
    }

    public int LoadInt(string key)
    {
        return StringUtils.StringToInteger(LoadString(key), 0);
    }

    public float LoadFloat(string key)
    {
        return StringUtils.StringToFloat(LoadString(key), 0.0f);
    }

    public bool LoadBool(string key)
    {
        string value = LoadString(key);
        if (value == null)
        {
            return false;
        }

        bool result;
        if (bool.TryParse(value, out result))
        {
            return result;
        }
        return StringUtils.StringToFloat(value, 0.0f) != 0.0f;
    }

    // The profile as JSON text: one string field per key
    protected string ToJSON()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        foreach (KeyValuePair<string, string> pair in m_values)
        {
            json.AddField(pair.Key, pair.Value);
        }
        return json.Print();
    }

    // Replaces the values in memory with the fields of the JSON text
    protected bool FromJSON(string text)
    {
        JSONObject json = new JSONObject(text);
        if (json.type != JSONObject.Type.OBJECT)
        {
            return false;
        }

        m_values.Clear();
        for (int i = 0; i < json.list.Count; ++i)
        {
            JSONObject value = json.list[i];
            m_values[json.keys[i]] = value.type == JSONObject.Type.STRING ? value.str : value.Print();
        }
        return true;
    }
}
