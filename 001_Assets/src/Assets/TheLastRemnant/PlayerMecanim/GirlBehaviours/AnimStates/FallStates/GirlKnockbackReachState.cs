/*
 * Knockback state that starts a ledge reach on entry and matches the hang reach target once the
 * transition is over.
 */
using UnityEngine;

public class GirlKnockbackReachState : GirlAnimState
{
	// Constructor
	public GirlKnockbackReachState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_animCtrl.StartLedgeReach();
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if(!m_inTransition)
			m_girlCtrl.MatchHangReachTarget();

		return true;
	}
}
