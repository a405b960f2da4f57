/*
 * Keeps fur objects keyed by string for reuse. A duplicate key keeps the first object and logs a
 * warning. Shutdown destroys every cached object that still exists and empties the cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectCache : GameSystem 
{
    private Dictionary<string, GameObject> m_cachedFur = new Dictionary<string, GameObject>();

    public GameObject
    FindFur(string key)
    {
        GameObject result;
        // A missing key returns null instead of throwing.
        if(m_cachedFur.TryGetValue(key, out result))
        {
            return result;
        }
        return null;
    }

    public void
    AddFur(string key, GameObject obj)
    {
        if(!m_cachedFur.ContainsKey(key))
        {
            m_cachedFur.Add(key, obj);
        }
        else
        {
            Logging.LogWarningInEditor("[ObjectCache] - Fur: " + key + " already stored in cache...");
        }
    }

    public override void OnShutdown()
    {
        foreach(KeyValuePair<string, GameObject> kvp in m_cachedFur)
        {
            if(kvp.Value != null)
            {
                Object.Destroy(kvp.Value);
            }
        }

        m_cachedFur.Clear();
    }
}
