/*
 * Carries a traversal event type and its mount point Transform as event arguments.
 */
using UnityEngine;

public class TraversalArgs : System.EventArgs
{
    public TraversalEventType m_event;
    public Transform m_mountPoint;

    public TraversalArgs(TraversalEventType evt, Transform pt)
    {
        m_event = evt;
        m_mountPoint = pt;
    }
}
