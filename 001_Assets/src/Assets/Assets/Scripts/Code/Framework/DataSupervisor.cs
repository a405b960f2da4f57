/*
 * Looks up a configuration asset by type from a list filled in the Unity inspector, for callers
 * that need one data object of a known class.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataSupervisor
{
    [SerializeField]
    private List<ScriptableObject> m_scriptableObjects;

    /// <summary>
    /// Returns the first entry, in list order, whose type is T or derives from it, so later entries
    /// of the same type are never returned. If nothing matches, it logs an error and returns null,
    /// so callers must check the result.
    /// </summary>
    public T GetData<T>() where T : ScriptableObject
    {
        ScriptableObject foundObject = null;
        for (int i = 0; i < m_scriptableObjects.Count; i++)
        {
            if (m_scriptableObjects[i] is T)
            {
                foundObject = m_scriptableObjects[i];
                break;
            }
        }

        if (foundObject == null)
        {
            Logging.LogError("DataSupervisor.GetData - failed to find ScriptableObject of type [" + typeof(T).ToString() + "]. Returning null instead.");
        }
            
        return foundObject as T;
    }
};
