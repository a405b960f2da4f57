using UnityEngine;

public class ZoneEventArgs : GameEventArgs
{
    bool m_loaded;
    int m_zoneId;

    public ZoneEventArgs( bool loaded, int zoneId ) {
        m_loaded = loaded;
        m_zoneId = zoneId;
    }

    public bool IsLoaded { get { return m_loaded; } }
    public int ZoneID { get { return m_zoneId; } }
}
