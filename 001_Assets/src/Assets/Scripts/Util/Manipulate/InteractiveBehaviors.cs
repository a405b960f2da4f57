/*
 * Interaction arguments that pass the object and started flag to InteractionArgs and also record
 * whether grab-hold is in use.
 */
using UnityEngine;

public class WindCoverArgs : InteractionArgs
{
    public bool m_usingGrabHold;

    public WindCoverArgs(GameObject obj, bool grab, bool started = true)
        : base(obj, started)
    {
        m_usingGrabHold = grab;
    }
}
