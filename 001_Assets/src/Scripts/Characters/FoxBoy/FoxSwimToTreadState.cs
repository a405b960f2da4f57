/*
 * Swim-to-tread state: each update resets swim speed and matches the tread target, applying the
 * upright water rotation only while active.
 */
using UnityEngine;

public class FoxSwimToTreadState : FoxAnimState
{
	public FoxSwimToTreadState( GameObject obj ) : base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		m_foxCtrl.ResetSwimSpeed();
		m_foxCtrl.MatchTreadTarget();
		if (m_isActive)
		{
			m_foxCtrl.SetUprightWaterRotation(m_foxCtrl.m_treadOrientSpeed);
		}
		return true;
	}
}
