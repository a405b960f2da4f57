using UnityEngine;

public static class Version
{
    /// <summary>
    /// The BuildNumber is unique for the specific build; -1 means
    /// no valid build number was set.
    /// 
    /// NOT A SINGLETON... STATIC CLASS!
    /// 
    /// </summary>
    static readonly int m_buildNumber = -1;

    public static int BuildNumber 
    { 
        get 
        { 
            return m_buildNumber; 
        }
    }

    /// <summary>
    /// -1 is the no-build sentinel; GetString then returns "-1".
    /// </summary>
    public static bool IsValid()
    {
        return m_buildNumber != -1;
    }

    public static string GetString()
    {
        return m_buildNumber.ToString();
        
    }
}
