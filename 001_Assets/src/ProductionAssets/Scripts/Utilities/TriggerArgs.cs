/*
 * Bundles a trigger event's data: the triggering transform, whether it is entering or leaving, and
 * a direction that defaults to forward.
 */
using UnityEngine;

// Emits entrance and exit notifications 
public class TriggerArgs : System.EventArgs
{
	public Transform m_triggeringObj;
	public bool m_entering;
	public CurrentDirection m_direction;

	public TriggerArgs(Transform obj, bool entering, CurrentDirection dir = CurrentDirection.DirForward)
	{
		m_triggeringObj = obj;
		m_entering = entering;
		m_direction = dir;
	}
}
