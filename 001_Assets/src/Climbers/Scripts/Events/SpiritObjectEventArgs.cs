/* Spirit Object event arguments. */
using UnityEngine;

public class SpiritObjectEventArgs : GameEventArgs
{
    public SpiritObjectEventType m_eventType;
    public GameObject m_object;
    
    /// <summary>
    /// Events raised without a specific object leave m_object null, so handlers must check it.
    /// </summary>
    public SpiritObjectEventArgs(SpiritObjectEventType t, GameObject obj = null)
    {
        m_eventType = t;
        m_object = obj;
    }
}
