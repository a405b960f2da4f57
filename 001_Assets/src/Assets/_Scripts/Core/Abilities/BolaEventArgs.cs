/*
 * Carries one bola event's kind, world point, firing BolaAttack and optional hit object to
 * GameEventManager listeners.
 */
using UnityEngine;

public class BolaEventArgs : GameEventArgs {
    public BolaAttack m_hunter;
    public BolaEventType m_type;
    public Vector3 m_point;
    public GameObject m_hitObj;

    public BolaEventArgs(BolaAttack attack, BolaEventType type, Vector3 point, GameObject hitObj = null) {
        m_hunter = attack;
        m_type = type;
        m_point = point;
        m_hitObj = hitObj;
    }
}
