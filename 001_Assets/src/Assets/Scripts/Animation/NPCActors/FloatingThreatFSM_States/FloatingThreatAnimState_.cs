/*
 * Base state for floating-threat states. It caches the target's FloatingThreatAnimController for
 * subclasses.
 */
using UnityEngine;

public class FloatingThreatAnimState : AnimState
{
	protected FloatingThreatAnimController m_threatCtrl;
	
	public FloatingThreatAnimState(GameObject obj) : base(obj)
	{
		m_threatCtrl = m_target.GetComponent<FloatingThreatAnimController>();
	}
}
