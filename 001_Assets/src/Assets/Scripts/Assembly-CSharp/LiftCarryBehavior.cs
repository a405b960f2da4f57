/*
 * Event payload naming the lifted or carried object and its LiftCarryBehavior event type.
 */
using UnityEngine;

public class LiftCarryArgs : GameEventArgs {
	public GameObject m_object;
	public LiftCarryBehavior.EventType m_type;
	public LiftCarryArgs(GameObject obj, LiftCarryBehavior.EventType t) {
		m_object = obj;
		m_type = t;
	}
}
